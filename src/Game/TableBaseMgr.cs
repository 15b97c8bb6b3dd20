/*
 * Loads the game's data tables when the component wakes, after it registers a resource manager and
 * a file system with the singleton registry. Awake publishes the component as Singleton, builds
 * the challenge and weapon loaders in CollectPublicTables and hands them to LoadTables, which
 * reads and checks each table and parks it in notInitTables. Parked tables are initialised only
 * when InitUnInitTables runs, so reading and initialising are separate steps that callers
 * sequence.
 */
using UnityEngine;

using System.Collections.Generic;
using Game;
using Game.Challenge;
using TableTypeClass;
#pragma warning disable

namespace Game
{
    public class TableBaseMgr : MonoBehaviour
    {
        /// <summary>
        /// Pairs a table object with the path it is read from and a flag passed through to its Read
        /// call.
        /// </summary>
        public struct TableLoader
        {
            public string mFileName;
            public _TableLoader mTable;
            public bool mNeedReplaceEnter;

            public TableLoader( string fileName, _TableLoader table, bool needReplaceEnter = false )
            {
                mFileName = fileName;
                mTable = table;
                mNeedReplaceEnter = needReplaceEnter;
            }
        }

        public static TableBaseMgr Singleton = null;

        public _Table<Challenge_TableItem> _Challenge_Table = new _Table<Challenge_TableItem>(new Dictionary<int, Challenge_TableItem>());
        public _Table<Weapon_TableItem> _Weapon_Table = new _Table<Weapon_TableItem>(new Dictionary<int, Weapon_TableItem>());

        //有些表我们是不需要加载的，这里做一个保存，以便我们在加载其它表时一同初始化
        public HashSet<_TableLoader> notInitTables = new HashSet<_TableLoader>();

        /// <summary>
        /// Prefix joined onto every table path in CollectPublicTables; left empty, paths stay
        /// relative, such as "Table/challenge".
        /// </summary>
        protected string publicPath = string.Empty;

        private void Awake()
        {
            Singleton = this;

            new SingletonMgr();

            //添加资源管理器
            Game.Singleton<SingletonMgr>.singleton.AddSingleton(new _ResourceMgr(string.Empty));
            //文件管理类读取（文件系统）
            Game.Singleton<SingletonMgr>.singleton.AddSingleton(new FileSystemImp());

            //所有公共表
            LoadTables(CollectPublicTables(new List<TableLoader>()));
        }

        /// <summary>
        /// Subclasses can rewrite each path before it is read; the base returns it unchanged.
        /// </summary>
        protected virtual string transePath( string path )
        {
            return path;
        }

        public bool LoadTables( IEnumerable<TableLoader> loaders )
        {
            // Starts true and is ANDed with each Read result, so one failed read makes the call
            // return false, while the remaining tables are still read and checked.
            bool ret = true;

            CheckInfo checkInfo = new CheckInfo();

            foreach ( var loader in loaders )
            {
                ret &= loader.mTable.Read( transePath( loader.mFileName ), loader.mNeedReplaceEnter );
                loader.mTable.Check( checkInfo );
                // Each table is parked for InitUnInitTables whether or not its read succeeded.
                notInitTables.Add( loader.mTable );
            }

            return ret;
        }

        public void InitUnInitTables( TableInitType type )
        {
            foreach ( var item in notInitTables )
            {
                item.Init( type );
            }

            // Clearing after the loop means a second call initialises nothing until LoadTables
            // parks more tables.
            notInitTables.Clear();
        }

        //------ 登陆的表
        public IEnumerable<TableLoader> CollectLoginTables( List<TableLoader> loaders )
        {
            return loaders;
        }

        //-------- 公共的表
        public IEnumerable<TableLoader> CollectPublicTables( List<TableLoader> loaders )
        {
            loaders.Add( new TableLoader( publicPath + "Table/challenge", _Challenge_Table ) );
            loaders.Add( new TableLoader( publicPath + "Table/weapon", _Weapon_Table ) );

            return loaders;
        }


    }
}
