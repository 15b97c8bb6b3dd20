/*
 * One slot in the daily reward row. Init compares the slot index with today's index: today's slot
 * shows as claimable, past slots as checked and future slots as empty. PlayReward and SetCheck
 * later mark today's claim.
 */
using UnityEngine;

namespace Prj.Popup
{
	public class DailyReward : MonoBehaviour
	{
		public GameObject gCheck;
		public GameObject gToday;
		public UILabel lbDay;

		public void Init(int iToday, int iIdx) {
			if(iIdx == iToday) {
				lbDay.text = "可领取";
				gCheck.SetActive(false);
				gToday.GetComponent<Animator>().enabled = false;
			} else if(iIdx < iToday) {
				gToday.SetActive(false);
			} else {
				gCheck.SetActive(false);
				gToday.SetActive(false);
			}
		}

		//오늘자 보상
		public void PlayReward() {
			gToday.GetComponent<Animator>().enabled = true;
			gToday.GetComponent<Animator>().Play("Ani_daily_comp");
		}

		public void SetCheck() {
			gCheck.SetActive(true);
		}
	}
}
