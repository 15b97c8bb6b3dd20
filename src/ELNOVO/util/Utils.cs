/*
 * Static helpers used across the game: inclusive random ranges, an in-place shuffle, resizing of
 * 2D arrays, per-platform file paths, text formatting for names, numbers and times, and prefab
 * instantiation from the Resources "Prefabs" folder. It derives from MonoBehaviour, which gives
 * its static methods access to Instantiate. It keeps no state of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

namespace ELNOVO.util
{
	public class Utils : MonoBehaviour {

		//랜덤함수
		public static int RandomRange(int _min, int _max) {
			// Equal bounds return at once. Otherwise the upper bound is raised by 1 because
			// Unity's int Random.Range excludes its max; (1,3) yields 1, 2 or 3.
			if (_min == _max) {
				return _min;
			}
			Debug.Log ("123e123");
			return UnityEngine.Random.Range (_min, _max + 1);
		}

		//랜덤함수
		public static float RandomRange(float _min, float _max) {
			if (_min == _max) {
				return _min;
			}
			// Unity's float Random.Range already includes both ends, so no adjustment is needed
			// here.
			return UnityEngine.Random.Range (_min, _max );
		}

		/// <summary>
		/// Shuffles in place from the back: each step picks k in [0,n) and swaps it with the last
		/// unshuffled slot. For 3 items, slot 2 gets a pick from 0..2, then slot 1 a pick from
		/// 0..1, then the loop stops at n=1.
		/// </summary>
		public static void Shuffle<T>(IList<T> _list)  
		{  
			int n = _list.Count;  
			System.Random rng = new System.Random();

			while (n > 1) {
				int k = (rng.Next(0, n) % n);
				n--;
				T value = _list[k];
				_list[k] = _list[n];
				_list[n] = value;
			}
		}

		/// <summary>
		/// Copies the overlapping top-left block and leaves other cells at default(T). Going from
		/// 3x4 to 2x5 copies rows 0-1 and columns 0-3, leaving column 4 at its default.
		/// </summary>
		public static T[,] ResizeArray<T>(T[,] original, int rows, int cols)
		{
			var newArray = new T[rows,cols];
			int minRows = Math.Min(rows, original.GetLength(0));
			int minCols = Math.Min(cols, original.GetLength(1));
			for(int i = 0; i < minRows; i++)
				for(int j = 0; j < minCols; j++)
					newArray[i, j] = original[i, j];
			return newArray;
		}

		//경로
		public static string GetFilePath(string filename) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				// Drops the last 5 characters of dataPath and then everything from the last '/',
				// then appends Documents. "/a/b/App.app/Data" becomes "/a/b/Documents/filename".
				string path = Application.dataPath.Substring (0, Application.dataPath.Length - 5);
				path = path.Substring (0, path.LastIndexOf('/'));
				return Path.Combine (Path.Combine (path, "Documents"), filename);
			} else if (Application.platform == RuntimePlatform.Android) {
				string path = Application.persistentDataPath;
				// Uses the parent of persistentDataPath: "/x/y/files" gives "/x/y/filename".
				path = path.Substring (0, path.LastIndexOf('/'));
				return Path.Combine (path, filename);
			} else {
				return Path.Combine (Application.persistentDataPath, filename);
			}
		}

		//이름 길이 제한
		public static string formatName(string name, int cipher) { 
			string str = null;
			// 길이 초과함 
			if (name.Length > cipher) {            
				// Keeps at most cipher characters and appends "..": ("Alexander", 4) gives
				// "Alex..". Names within the limit are returned unchanged.
				str = name.Substring(0, cipher) + "..";
			} else { 
				str = name;
			}
			return str;
		}

		// 숫자 전단위 콤마
		public static string formatNumber(float num)	{
			// "N" uses the current culture's group separator and two decimals; in en-US, 1234.5
			// gives "1,234.50".
			return string.Format("{0:N}", num);
		}

		// 숫자 전단위 콤마 (소수점 사라짐)
		public static string formatNumber2(float num)	{
			// "n0" rounds to no decimals: 1234.7 gives "1,235".
			return string.Format("{0:n0}", num);
		}

		// 숫자 단위 표시
		public static string formatNumber3( float num ) {
			string strCount;
			// Truncates toward zero at each unit: 2,500,000 gives "2m" and 999 gives "999". Values
			// under 1000 keep their float text, so 12.5 gives "12.5".
			if(num >= 1e12) {
				strCount = (int)(num/1e12) + "t";
			}
			else if(num >= 1e9) {
				strCount = (int)(num/1e9) + "b";
			}
			else if(num >= 1e6) {
				strCount = (int)(num/1e6) + "m";
			}
			else if(num >= 1000) {
				strCount = (int)(num/1000) + "k";
			}
			else {
				strCount = num.ToString();
			}
			return strCount;
		}

		// 숫자 00~00
		public static string formatNumber4(float num) {
			// The index "00" parses as 0, so this output matches formatNumber.
			return string.Format ("{00:N}", num);
		}

		public static string formatNumber5(float num) {
			// Pads to at least three digits and rounds any fraction: 7 gives "007" and 7.6 gives
			// "008".
			return string.Format ("{0:000}", num);
		}

		// 시 : 분 : 초
		public static string formatTimeHMS(int sec) {
			// 3725 gives "01:02:05". Hours are not wrapped at 24, so 90000 gives "25:00:00".
			string hour = string.Format("{0:D2}", sec/3600);
			string min = string.Format("{0:D2}", (sec%3600) / 60);
			string seconds = string.Format("{0:D2}", sec%60);
			return hour + ":" + min + ":" + seconds;
		}

		// 분 : 초
		public static string formatTimeMS(int sec) {
			// 125 gives "02:05". Minutes are not capped, so 3725 gives "62:05".
			string min = string.Format("{0:D2}", sec/60);
			string seconds = string.Format("{0:D2}", sec%60);
			return min + ":" + seconds;
		}

		// 4자리 숫자 표시
		public static string format4(int val) {
			string val2 = string.Format("{0:D4}", val);
			return val2;
		}

		// 시 (두 자리)
		public static string getHour(int sec) {
			int hour = sec / 3600;
			string str = null;
			// A quotient of 0 means a single digit, which gets a leading "0"; getMin and getSec
			// pad the same way.
			if (hour / 10 == 0) {
				str = "0" + hour.ToString();
			} else {
				str = hour.ToString();
			}
			return str;
		}

		// 분 (두 자리)
		public static string getMin(int sec) {
			int min = (sec % 3600) / 60;
			string str = null;
			if (min / 10 == 0) {
				str = "0" + min.ToString();
			} else {
				str = min.ToString();
			}
			return str;
		}

		// 초 (두 자리)
		public static string getSec(int sec) {
			int seconds = sec % 60;
			string str = null;
			if (seconds / 10 == 0) {
				str = "0" + seconds.ToString();
			} else {
				str = seconds.ToString();
			}
			return str;
		}

		// --------------------오브젝트 로드--------------------
		public static GameObject LoadPrefab(string objName) {
			GameObject temp = null;
			// The prefab comes from Resources at "Prefabs/" plus the name; if none exists there,
			// Load returns null and Instantiate throws.
			temp = (GameObject)Instantiate(Resources.Load("Prefabs/"+objName, typeof(GameObject)));
			return temp;
		}
		public static GameObject LoadPrefab(string objName, Vector3 v) {
			GameObject temp = null;
			temp = (GameObject)Instantiate(Resources.Load("Prefabs/"+objName, typeof(GameObject)));
			temp.transform.position = v;
			return temp;
		}
		public static GameObject LoadPrefab(string parentName, string objName, Vector3 v) {
			GameObject temp = null;
			temp = (GameObject)Instantiate(Resources.Load("Prefabs/"+objName, typeof(GameObject)));
			// Parents the object under the first object Find returns for that name, then resets
			// local scale to 1 and sets the world position.
			temp.transform.parent = GameObject.Find(parentName).transform;
			temp.transform.localScale = new Vector3(1, 1, 1);
			temp.transform.position = v;
			return temp;
		}
		public static GameObject LoadPrefab(GameObject parent, string objName, Vector3 v) {
			GameObject temp = null;
			temp = (GameObject)Instantiate(Resources.Load("Prefabs/"+objName, typeof(GameObject)));
			temp.transform.parent = parent.transform;
			temp.transform.localScale = new Vector3(1, 1, 1);
			temp.transform.position = v;
			return temp;
		}

		public static GameObject LoadPopupPrefab(GameObject parent, string objName) {
			GameObject temp = null;
			Debug.Log ("objName=" + objName);
			temp = (GameObject)Instantiate(Resources.Load("Prefabs/Popup/"+objName, typeof(GameObject)));
			temp.transform.parent = parent.transform;
			// Popups load from "Prefabs/Popup/", start at the minimum popup scale and are placed
			// at DEFINE.STARTPOS relative to their parent.
			temp.transform.localScale = new Vector3(Global.DEFINE.POPUP_SCALE_MIN, Global.DEFINE.POPUP_SCALE_MIN, Global.DEFINE.POPUP_SCALE_MIN);
			temp.transform.localPosition = Global.DEFINE.STARTPOS;
			return temp;
		}
	}
}
