/// <summary>
/// Bundles six int settings with arrays of InfoIAP, InfoShop, InfoEnemy and InfoFruit records, plus
/// one nested InfoBoostCost value.
/// </summary>
public struct InfoConfig
{
	public int timestamp;

	public int life_cooltime;

	public int slot_price;

	public int request_best_one_price;

	public int gacha_normal_weapon_price;

	public int gacha_premium_weapon_price;

	public InfoIAP[] iap;

	public InfoShop[] shop;

	public InfoEnemy[] enemy;

	public InfoBoostCost boost;

	public InfoFruit[] fruits;
}
