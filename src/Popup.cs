/*
 * Shows a single modal message box with an optional icon, an OK button and an optional close
 * button, plus a separate loading overlay. The static Show overloads go through GetInstance, which
 * creates the popup from a prefab on first use. A MSG value picks localized text by its ordinal,
 * fills in any numbers, and then sets which buttons and icon appear. OK and close run the caller's
 * callbacks after hiding the box. The static mIsLive flag is shared by the message box and the
 * loading overlay.
 */
using System.Linq;
using UnityEngine;

public class Popup : MonoBehaviour
{
    public enum TITLE
    {
        NONE,
        INFO,
        ERROR,
        DAILY_MISSION,
        SHOP,
        EXIT,
        OPEN_SLOT,
    }

    public enum ICON
    {
        NOTHING,
        GEM,
        AXE,
        MEAT,
        OPENSLOT,
        COMPLETE,
        SORRY,
        SHARE,
        REALLY,
        UPDATE,
        MISSION,
    }

    public enum MSG
    {
        NONE,
        SHARE_FACEBOOk,
        SHARE_SUCCESS,
        NETWORK_ERROR,
        SERVER_MAINTENCE,
        UPDATE,
        MEAT_BUY,
        AXE_BUY,
        GEM_NOT_ENOUGH,
        MEAT_NOT_ENOUGH,
        INVITE,
        UPGRADE,
        UPGRADE_SUCCESS,
        EXIT,
        AXE_NOT_ENOUGH,
        SLOT_OPEN,
        PREMIUM,
        FIRST_LOGIN,
        INVITE_AFTER_LOGIN,
        SEND_AXE,
        SEND_AXE_WITH_FRIEND,
        GEM_NOT_ENOUGH_END
    }

    /// <summary>
    /// True while either the message box or the loading overlay is shown; both HidePopup and
    /// HideLoading clear it.
    /// </summary>
    static bool mIsLive = false;
    public static bool IsLive
    {
        get { return mIsLive; }
    }
    /// <summary>
    /// When false, ClickOK runs its callback but leaves the box open. Close resets it to true.
    /// </summary>
    public static bool OK_CLOSE = true;

    [SerializeField] GameObject mMain;
    GameObject mLoading;

    [SerializeField] GameObject mIcon;
    [SerializeField] UISprite mIconSprite;
    [SerializeField] UILabel mIconLabel;

    [SerializeField] UILabel mMessage;
    [SerializeField] UISprite mTitle;
    [SerializeField] GameObject mXButton;

    System.Action mOKCallback;
    System.Action mXCallback;

    /// <summary>
    /// Each language table is indexed by the MSG ordinal, so all three must keep one entry per enum
    /// value in enum order: 22 entries, with index 0 empty for NONE. The {0}/{1}/{2} placeholders
    /// are filled by ShowPopup(MSG).
    /// </summary>
    readonly string[] STR_MSG_LIST_KO = { string.Empty,
        "페이스북 타임라인에 공유하시겠습니까?",
        "페이스북 타임라인에 공유하였습니다.",
        "네트워크 연결이 불안정합니다. 잠시 후 다시 시도해 주세요.",
        "서버 점검 중입니다. 잠시 후 다시 시도해 주세요.",
        "새로운 업데이트가 있습니다. 마켓으로 이동합니다.",
        "보석을 사용하여 고기를 구매합니다.",
        "보석을 사용하여 도끼를 구매합니다.",
        "보석이 부족합니다. OK를 눌러 상점으로 이동합니다.",
        "고기가 부족합니다. OK를 눌러 상점으로 이동합니다.",
        "친구에게 초대 메세지를 보내시겠습니까? 초대 보상으로 고기 1000개를 드립니다.",
        "업그레이드를 실시합니다.",
        "업그레이드에 성공하였습니다. 공격력이 {0}에서 {1} (+{2})으로 올랐습니다.",
        "정말 게임을 종료하시겠습니까?",
        "도끼가 부족합니다. OK를 눌러 상점으로 이동합니다.",
        "슬롯을 열어 무기를 장착하세요!",
        "골드 또는 실버 등급의 아이템을 뽑을 수 있어요!",
        "페이스북 로그인 보너스로 고기 10000개를 받았어요!",
        "페이스북에 로그인하셔야 이용할 수 있습니다.",
        "친구에게 도끼를 선물하시겠습니까?",
        "감사의 표시로 도끼를 선물하시겠습니까?",
        "보석이 부족합니다."};

    readonly string[] STR_MSG_LIST_EN = { string.Empty,
        "Want to share this on your Facebook timeline?",
        "Successfully share on Facebook timeline.",
        "Network connection is unstable. Please try again later.",
        "Server is undergoing maintenance. Please try again later.",
        "Please download the new update.",
        "Use GEMS to buy MEAT.",
        "Use GEMS to buy AXES.",
        "You don't have enough GEMS. Tap OK to go to the GEM SHOP.",
        "You don't have enough MEAT. Tap OK to go to the MEAT SHOP.",
        "Will you send an invitation message to your friends? If you send, you will receive 1,000 MEAT.",
        "Upgrade the ATTACK BLOCK.",
        "Upgrade successful! The power has increased from {0} to {1} (+{2})",
        "Do you want to end the game?",
        "You don't have enough AXES. Tap OK to go to the AXE SHOP.",
        "Open the slot and equip a WEAPON BLOCK!",
        "Summon a Gold or Silver Weapon at random.",
        "You got 10,000 MEAT for Facebook login!",
        "You can invite after logging in to Facebook.",
        "Will you send an AXE to your friend?",
        "Do you want to send AXES as a thank-you gift?",
        "You don't have enough GEMS."};
    readonly string[] STR_MSG_LIST_ES = { string.Empty,
        "¿Quieres compartir esto en tu biografía de Facebook?",
        "Compartiste exitosamente en tu biografía de Facebook.",
        "La conexión de red es inestable. Inténtalo de nuevo más tarde.",
        "El servidor está en mantenimiento. Inténtalo de nuevo más tarde.",
        "Descarga la nueva actualización.",
        "Usa GEMAS para comprar CARNE.",
        "Usa GEMAS para comprar HACHAS.",
        "No tienes suficientes GEMAS. Pulsa Aceptar para ir a la TIENDA DE GEMAS.",
        "No tienes suficiente CARNE. Pulsa Aceptar para ir a la TIENDA DE CARNE.",
        "¿Enviarás un mensaje de invitación a tus amigos? Si lo envías, recibirás 1000 en CARNE.",
        "Actualizar el BLOQUE DE ATAQUE.",
        "¡Actualización correcta! La potencia ha aumentado de {0} a {1} (+{2})",
        "¿Deseas finalizar el juego?",
        "No tienes suficientes HACHAS. Pulsa Aceptar para ir a la TIENDA DE HACHAS.",
        "¡Abre la ranura y equipa un BLOQUE DE ARMAS!",
        "Invoca a un arma de Oro o Plata al azar.",
        "¡Ganaste 10000 en CARNE por iniciar sesión con Facebook!",
        "Puede invitar después de iniciar sesión en Facebook.",
        "¿Enviarás un HACHA a tu amigo?",
        "¿Deseas enviar HACHAS como regalo de agradecimiento?",
        "No tienes suficientes GEMAS."};

    /// <summary>
    /// Set both here and in Awake, so a popup already present in a scene also becomes the shared
    /// instance.
    /// </summary>
    static Popup mInstance = null;

    public static Popup GetInstance()
    {
        if (mInstance == null)
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/Popup");
            GameObject instObj = Instantiate(prefab);
            // Places the new popup far from the origin.
            instObj.transform.position = new Vector3(10000, 10000.0f, 0.0f);
            mInstance = instObj.GetComponent<Popup>();
        }
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        // Creates the loading overlay once, hidden, alongside the popup. ShowLoading recreates it
        // if it has been destroyed.
        mLoading = (GameObject)Instantiate(Resources.Load("Prefabs/PopupLoading"));
        mLoading.transform.position = new Vector3(100, 100, 0);
        mLoading.SetActive(false);
    }

    public static void Show(string _msg, System.Action _ok,
        System.Action _close)
    {
        GetInstance().ShowPopup(_msg, _ok, _close);
    }

    public static void Show(MSG _msg, System.Action _ok,
        System.Action _close)
    {
        GetInstance().ShowPopup(_msg, _ok, _close);
    }

    /// <summary>
    /// Resets the box to a plain message: the close button is hidden, there is no icon, and any
    /// earlier callbacks are replaced. The MSG overload calls this first and then changes those
    /// settings.
    /// </summary>
    void ShowPopup(string _msg, System.Action _ok,
        System.Action _close)
    {
        mMain.SetActive(true);
        mIsLive = true;
        enabled = true;
        gameObject.SetActive(true);

        mMessage.text = _msg;
        mOKCallback = _ok;
        mXCallback = _close;
        mXButton.SetActive(false);

        SetIcon(string.Empty);
    }

    /// <summary>
    /// Chooses the Spanish or Korean table from the stored system language; any other language
    /// falls back to English.
    /// </summary>
    void ShowPopup(MSG _msg, System.Action _ok,
        System.Action _close)
    {
        string msg = string.Empty;
        SystemLanguage _lang = AppGameData.mSystemLanguage;
        Util.Log("Popup ShowPopup syslang = " + _lang.ToString());
        if (_lang == SystemLanguage.Spanish)
        {
            msg = STR_MSG_LIST_ES[(int)_msg];
        }
        else if (_lang == SystemLanguage.Korean)
        {
            msg = STR_MSG_LIST_KO[(int)_msg];
        }
        else
        {
            msg = STR_MSG_LIST_EN[(int)_msg];
        }

        if (_msg == MSG.SLOT_OPEN)
        {
            // The slot price is substituted only where the chosen text contains a {0} placeholder;
            // otherwise the text is unchanged.
            msg = string.Format(msg, AppGameData.mConfig.slot_price);
        }
        else if (_msg == MSG.UPGRADE_SUCCESS)
        {
            // Compares the previous level's power (index FruitLevel - 2) with the current one
            // (FruitDamage uses index FruitLevel - 1). For example, FruitLevel 3 with powers 10
            // and 15 at indices 1 and 2 gives "from 10 to 15 (+5)".
            var _last = AppGameData.mConfig.fruits[UserData.FruitLevel - 2].power;
            var _cur = UserData.FruitDamage;
            msg = string.Format(msg, _last, _cur, _cur - _last);
        }

        // Must run before the switches below, because it hides the close button and clears the
        // icon that they then set per message.
        ShowPopup(msg, _ok, _close);

        // Purely informational messages get no close button, so they can be dismissed only with
        // OK. This also stops Escape from closing them in Update.
        switch (_msg)
        {
            case MSG.SHARE_SUCCESS:
            case MSG.NETWORK_ERROR:
            case MSG.SERVER_MAINTENCE:
            case MSG.UPDATE:
            case MSG.FIRST_LOGIN:
            case MSG.INVITE_AFTER_LOGIN:
            case MSG.UPGRADE_SUCCESS:
                mXButton.SetActive(false);
                break;
            default:
                mXButton.SetActive(true);
                break;
        }

        switch (_msg)
        {
            case MSG.SHARE_SUCCESS:
                mIconLabel.gameObject.SetActive(true);
                SetIcon("upgrade-35");
                break;
                case MSG.UPGRADE:
                mIconLabel.gameObject.SetActive(false);
                // The sprite name comes from the current fruit level, e.g. level 4 gives
                // "upgrade-4".
                SetIcon("upgrade-" + UserData.FruitLevel);
                break;
                case MSG.UPGRADE_SUCCESS:
                mIconLabel.gameObject.SetActive(false);
                SetIcon("upgrade-" + UserData.FruitLevel);
                break;
            default:
                SetIcon(string.Empty);
                break;
        }
    }

    void SetIcon(string _name)
    {
        // With no icon the message is moved up into the space the icon would take; with an icon it
        // sits lower.
        if (string.IsNullOrEmpty(_name))
        {
            mIcon.SetActive(false);
            mMessage.transform.localPosition = new Vector3(320.0f, -548.0f, -1.0f);
        }
        else
        {
            mIcon.SetActive(true);
            mIconSprite.spriteName = _name;
            mIcon.gameObject.SetActive(true);
            mMessage.transform.localPosition = new Vector3(320.0f, -607.0f, -1.0f);
        }
    }

    public static void Close()
    {
        OK_CLOSE = true;
        GetInstance().HidePopup();
    }

    void HidePopup()
    {
        mIsLive = false;
        // Disabling the component also stops Update, so Escape is ignored while hidden.
        enabled = false;
        gameObject.SetActive(false);
        mMain.SetActive(false);
    }

    void ClickX()
    {
        // Hides before running the callback, so a callback that opens another popup is not hidden
        // right afterwards.
        HidePopup();
        if (mXCallback != null)
        {
            mXCallback();
        }
    }

    void ClickOK()
    {
        // The box is hidden before the callback runs for the same reason as in ClickX. A caller
        // that sets OK_CLOSE to false keeps the box open through the callback.
        if (OK_CLOSE)
        {
            HidePopup();
        }
        if (mOKCallback != null)
        {
            mOKCallback();
        }
    }
    
    void Update()
    {
        // Escape acts like the close button only when no loading overlay is shown, a box is live
        // and its close button is visible.
        if (!mLoading.activeSelf &&
            mIsLive && mXButton.activeSelf &&
            Input.GetKeyDown(KeyCode.Escape)) ClickX();
    }

    /// <summary>
    /// Setting enabled lets Update run while loading, but the overlay's active state blocks the
    /// Escape path.
    /// </summary>
    public void ShowLoading()
    {
        mIsLive = true;
        enabled = true;
        if (mLoading == null)
        {
            mLoading = (GameObject)Instantiate(Resources.Load("Prefabs/PopupLoading"));
            mLoading.transform.position = new Vector3(10000, 10000, 0);
        }
        mLoading.SetActive(true);

        // Also starts the native handheld activity indicator; HideLoading stops it.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
    }

    public void HideLoading()
    {
        mIsLive = false;
        enabled = false;
        mLoading.SetActive (false);

        Handheld.StopActivityIndicator();
    }
}
