/*
 * Serializable quest record: id, name, comment text and cleared flag.
 */
using System;

namespace Prj.Data
{
	[Serializable]
	public class BaseQuest
	{
		public int iId;
		public string sName;
		public string sComment;
		public bool bClear;
	}
}
