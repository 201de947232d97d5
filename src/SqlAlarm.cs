/*
 * Wraps a SQLite database of alarm rows, each holding a position, a feed link and the last title
 * seen. The constructor first copies the bundled alarmdb.db3 asset into the app's personal folder
 * when no file exists there yet, then opens an async connection to that copy. GetAlarms loads the
 * whole table, and callers filter by Pos themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using SQLite;

namespace torvotec
{
   public class SqlAlarm
   {
        public const string dbname = "alarmdb.db3";
        public string dbpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbname);
        public SQLiteAsyncConnection db;
        public SqlAlarm()
        {
            Copydb();
            //ف حالة عدم وجود قاعدة بيانات سيتم إنشاءها
            db = new SQLiteAsyncConnection(dbpath,true);
        }

        public Task<List<AlarmItem>> GetAlarms()
        {
            return db.Table<AlarmItem>().ToListAsync();
        }
        // جدول المنبهات
        [Table("alarmtbl")]
        public class AlarmItem
        {
            [Column("id")]
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }


            [Column("pos")]
            public int Pos { get; set; }

            [Column("link")]
            public string Link { get; set; }

            [Column("title")]
            public string Title { get; set; }
        }
        public void InsertAlarm(AlarmItem alrm)
        {
            db.InsertAsync(alrm);
        }
        public void UpdateAlarm(AlarmItem alrm)
        {
            // Only the update blocks until the write completes; InsertAlarm and DeleteAlarm return
            // without waiting for theirs.
            db.UpdateAsync(alrm).Wait();
        }
        public void DeleteAlarm(AlarmItem alrm)
        {
            db.DeleteAsync(alrm);
        }
        

        // نسخ قاعد البيانات من assets إلى الشاشة الرئيسية لكي يستطيع المستخدم استخدامها دون مشاكل تتعلق بالصلاحيات
        public void Copydb()
        {

            if (!File.Exists(dbpath))
            {
                using (var source = new BinaryReader(Application.Context.Assets.Open(dbname)))
                    using (var dest = new BinaryWriter(new FileStream(dbpath, FileMode.Create)))
                    {
                        byte[] buff = new byte[2048];
                        int length = 0;
                        // Copies in 2048-byte chunks until Read returns 0 at the end of the
                        // stream; the last chunk writes only the bytes actually read.
                        while ((length = source.Read(buff, 0, buff.Length)) > 0)
                        {
                            dest.Write(buff, 0, length);

                        }
                    }
            }

        }
   }
}
