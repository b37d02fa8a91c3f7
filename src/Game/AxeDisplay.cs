/*
 * Shows an axe count as up to five axe images, or one sprite stretched sideways, plus a label.
 * Init registers Display with AxeTimer and OnDestroy removes it, so the timer's count and text
 * drive the display. Count clamps negatives to zero before it sets the label and the images.
 */
using UnityEngine;

namespace Game
{	
	public class AxeDisplay : MonoBehaviour
	{
		const int width = 58;
		const int height = 60;
		
		private int count = 0;
		
		public int Count {
			get { return count; }
			set {
				count = value;
				
				if( value < 0 ) count = 0;
				
				// Above five only the excess is shown, e.g. a count of 8 gives "+3".
				if( count > 5 ) {
					int add = count - 5;
					label.text = string.Format("+{0:#,###}", add);
				}
				else {
					label.text = count.ToString();
				}

				SetAxeImg();
			}
		}
		
		public UISprite Axes;
		public UISprite[] axeImgs;
		public UILabel label;
		
		
		public void Init()
		{
			AxeTimer.SetCallback(Display);
		}
		
		void SetAxeImg()
		{
			int setCount = Mathf.Clamp(Count, 0, 5);
			
			if( Axes != null ) {
				Axes.gameObject.SetActive( setCount > 0);
				if( setCount != 0 ) {
					// Width grows by 58 per axe, e.g. 3 axes gives a width of 174.
					Axes.transform.localScale = new Vector3( width * setCount, height, 1f );
				}
			}
			
			if( axeImgs.Length > 0 ) {
				int i = 0;
				
				for(; i < setCount; i++ ) {
					if( axeImgs[i] != null ) {
						axeImgs[i].gameObject.SetActive(true);
					}
				}
				
				// Continues from setCount, so the images after the shown ones are hidden; a
				// non-empty axeImgs needs at least five entries here.
				for(; i < 5; i++ ) {
					if( axeImgs[i] != null ) {
						axeImgs[i].gameObject.SetActive(false);
					}
				}
			}
		}
		
		
		void Display(string str, int cnt)
		{
			Count = cnt;
			// Overwrites the label that the Count setter just wrote, so the timer's string is what
			// stays on screen.
			label.text = str;
		}
		
		void OnDestroy()
		{
			AxeTimer.SetCallback(null);
		}
		
		void Axe_Button()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("MeatShop");
		}
	}
}
