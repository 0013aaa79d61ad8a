/*
 * Stores writing records in a local SQLite file through one shared connection. The single instance
 * is created by the static constructor. initDb must run once before any other method, since it
 * opens the connection and creates the writing_model_info table that insert, update, delete and
 * query all use. Each WritingModel maps to one row keyed by the auto-increment writeId.
 */
using talbeno.Models;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows;

namespace talbeno.Utils
{
    public class SqliteHelperUtil
    {
        public enum WritingType
        {
            Writing_Write = 0,
            Writing_Original = 1,
            Writing_Document = 2
        }

        private SqliteHelperUtil()
        {
        }

        private static readonly SqliteHelperUtil instance;

        /// <summary>
        /// The static constructor runs once, before first use, which gives a single instance
        /// without any locking.
        /// </summary>
        static SqliteHelperUtil()
        {
            instance = new SqliteHelperUtil();
        }

        public static SqliteHelperUtil Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 初始化数据库
        /// </summary>
        public void initDb()
        {
            createNewDatabase();
            connectToDatabase();
            createTable();
        }

        /// <summary>
        /// Stays null until initDb runs; commands built earlier have no open connection and throw
        /// when executed.
        /// </summary>
        private SQLiteConnection m_dbConnection;

        /// <summary>
        /// 创建一个空的数据库文件
        /// </summary>
        private void createNewDatabase()
        {
            //不需要显式创建，open时自动创建
        }

        /// <summary>
        /// 链接数据库文件
        /// </summary>
        private void connectToDatabase()
        {
            // The relative Data Source resolves against the process's current directory, and
            // SQLite creates the file on Open if it is missing. The connection stays open for the
            // life of the instance.
            m_dbConnection = new SQLiteConnection("Data Source=MyDatabase.db;Version=3;");
            m_dbConnection.Open();
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        private void createTable()
        {
            // "if not exists" lets initDb run on every start while keeping existing rows.
            string sql =
                "create table  if not exists writing_model_info (writeId integer primary key AUTOINCREMENT,promptId TEXT, type INTEGER,createTime TEXT,text TEXT,question TEXT,conditions TEXT,illegal INTEGER)";
            SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        public void insertModel(WritingModel model)
        {
            // writeId is left out so that SQLite assigns it; the model's own writeId is not set to
            // the new id.
            var sql = "insert into writing_model_info (promptId,type,createTime,text,question,conditions,illegal) values (@promptId,@type,@createTime,@text,@question,@conditions,@illegal)";
            SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            command.Parameters.AddWithValue("@promptId", model.promptId);
            command.Parameters.AddWithValue("@type", model.type);
            command.Parameters.AddWithValue("@createTime", model.createTime);
            command.Parameters.AddWithValue("@text", model.text);
            command.Parameters.AddWithValue("@question", model.question);
            command.Parameters.AddWithValue("@conditions", model.conditions);
            command.Parameters.AddWithValue("@illegal", model.illegal);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        public void updateModel(WritingModel model)
        {
            // Overwrites every column of the row whose writeId matches. If no row matches, nothing
            // changes and no error is raised.
            var sql = "update writing_model_info set promptId=@promptId,type=@type,createTime=@createTime,text=@text,question=@question,conditions=@conditions,illegal=@illegal where writeId=@writeId";
            SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            command.Parameters.AddWithValue("@promptId", model.promptId);
            command.Parameters.AddWithValue("@type", model.type);
            command.Parameters.AddWithValue("@createTime", model.createTime);
            command.Parameters.AddWithValue("@text", model.text);
            command.Parameters.AddWithValue("@question", model.question);
            command.Parameters.AddWithValue("@conditions", model.conditions);
            command.Parameters.AddWithValue("@illegal", model.illegal);
            command.Parameters.AddWithValue("@writeId", model.writeId);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public void deleteModel(WritingModel model)
        {
            var sql = "delete from writing_model_info where writeId=@writeId";
            SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            command.Parameters.AddWithValue("@writeId", model.writeId);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 查询所有数据
        /// </summary>
        public List<WritingModel> queryAllWritingModels()
        {
            // Newest rows come first, because AUTOINCREMENT ids only grow.
            string sql = "select * from writing_model_info order by writeId desc";
            using SQLiteCommand command = new SQLiteCommand(sql, m_dbConnection);
            using SQLiteDataReader reader = command.ExecuteReader();
            List<WritingModel> ret = new List<WritingModel>();
            while (reader.Read())
            {
                int writeId = int.Parse(reader["writeId"].ToString());
                string text = reader["text"].ToString();
                string question = reader["question"].ToString();
                string conditions = reader["conditions"].ToString();
                string promptId = reader["promptId"].ToString();
                int type = int.Parse(reader["type"].ToString());
                string createTime = reader["createTime"].ToString();
                // illegal is stored as an integer and read back as true for any nonzero value (1
                // gives true, 0 gives false). A NULL column becomes "" through ToString, which
                // works for text fields but makes int.Parse throw for type or illegal.
                bool illegal = Convert.ToBoolean(int.Parse(reader["illegal"].ToString()));
                WritingModel model = new WritingModel(text, question, writeId, promptId, type, createTime, illegal, conditions);
                ret.Add(model);
            }

            return ret;
        }
    }
}
