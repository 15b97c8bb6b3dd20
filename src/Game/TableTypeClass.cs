using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Game;

namespace TableTypeClass
{
    public enum TableInitType
    {
        Public,
        Login,
    }

    /// <summary>
    /// Problems found while checking the loaded tables.
    /// </summary>
    public class CheckInfo
    {
        public List<string> errors = new List<string>();
    }

    /// <summary>
    /// Keeps the services registered at startup so that they can be cleared together.
    /// </summary>
    public class SingletonMgr : ISingleton
    {
        List<ISingleton> singletons = new List<ISingleton>();

        public SingletonMgr()
        {
            Game.Singleton<SingletonMgr>.singleton = this;
        }

        public ISingleton AddSingleton(ISingleton singleton)
        {
            singletons.Add(singleton);
            return singleton;
        }

        public void ClearSingleton()
        {
            foreach (var s in singletons)
                s.ClearSingleton();
            singletons.Clear();
            Game.Singleton<SingletonMgr>.singleton = null;
        }
    }

    /// <summary>
    /// Loads text assets from Resources, below its root path.
    /// </summary>
    public class _ResourceMgr : ISingleton
    {
        string root;

        public _ResourceMgr(string root)
        {
            this.root = root;
            Game.Singleton<_ResourceMgr>.singleton = this;
        }

        public TextAsset LoadText(string path)
        {
            return Resources.Load(root + path) as TextAsset;
        }

        public void ClearSingleton()
        {
            Game.Singleton<_ResourceMgr>.singleton = null;
        }
    }

    /// <summary>
    /// Reads the text of a table file through the resource manager; null when there is none.
    /// </summary>
    public class FileSystemImp : ISingleton
    {
        public FileSystemImp()
        {
            Game.Singleton<FileSystemImp>.singleton = this;
        }

        public string ReadText(string path)
        {
            TextAsset asset = Game.Singleton<_ResourceMgr>.singleton.LoadText(path);
            return asset != null ? asset.text : null;
        }

        public void ClearSingleton()
        {
            Game.Singleton<FileSystemImp>.singleton = null;
        }
    }

    public abstract class _TableLoader
    {
        public abstract bool Read(string path, bool needReplaceEnter);
        public abstract void Check(CheckInfo info);
        public abstract void Init(TableInitType type);
    }

    /// <summary>
    /// A text table: a header line of field names, then one tab-separated row per id, the id
    /// first. Each column fills the row class's field of the same name.
    /// </summary>
    public class _Table<T> : _TableLoader where T : new()
    {
        Dictionary<int, T> items;
        string name;

        public _Table(Dictionary<int, T> items)
        {
            this.items = items;
        }

        public override bool Read(string path, bool needReplaceEnter)
        {
            name = path;
            string text = Game.Singleton<FileSystemImp>.singleton.ReadText(path);
            if (text == null)
            {
                Debug.LogError("Table not found: " + path);
                return false;
            }

            string[] lines = text.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                    continue;
                string[] cells = lines[i].Split('\t');
                T item = new T();
                for (int c = 0; c < header.Length && c < cells.Length; c++)
                {
                    FieldInfo field = typeof(T).GetField(header[c]);
                    string value = needReplaceEnter ? cells[c].Replace("\\n", "\n") : cells[c];
                    if (field != null)
                        field.SetValue(item, field.FieldType == typeof(int) ? (object)int.Parse(value) : value);
                }
                items[int.Parse(cells[0])] = item;
            }
            return true;
        }

        public override void Check(CheckInfo info)
        {
            if (items.Count == 0)
                info.errors.Add("Table " + name + " has no rows");
        }

        /// <summary>
        /// The rows are ready as soon as they are read: there is nothing more to set up.
        /// </summary>
        public override void Init(TableInitType type)
        {
        }

        public T GetItemByID(int id)
        {
            T item;
            items.TryGetValue(id, out item);
            return item;
        }
    }
}
