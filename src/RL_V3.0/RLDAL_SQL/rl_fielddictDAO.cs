/*
 * Reads and edits rl_fielddict, the code list that maps a numeric id to the text shown for a field
 * (fieldid) under a parent item (heigherlevelid). Ids are passed as strings and compared through
 * id::text. Lookups by field, item text and parent return ids ordered by id, because the table
 * does not prevent duplicate items.
 */
using LS.DAL_SQL;
using LS.Model;
using System;

namespace RL.DAL_SQL
{
    /// <summary>
    /// 字段字典 rl_fielddict，id 以字符串传递
    /// </summary>
    public class rl_fielddictDAO
    {
        public datasetinfo select_dictfielditems(string strId)
        {
            // The ::text cast lets a string parameter be compared with the serial integer id.
            return DbHelperSQL.Query("select fielditems from rl_fielddict where id::text = $1", strId);
        }

        public datasetinfo select_dictid(string strFieldid, string strFielditems, string strHeigherlevelid)
        {
            // Duplicates can exist, so ordering by id makes the first row the oldest match.
            return DbHelperSQL.Query("select id from rl_fielddict where fieldid = $1 and fielditems = $2 and heigherlevelid = $3 order by id", strFieldid, strFielditems, strHeigherlevelid);
        }

        public transitinfo selectFieldrows(string strFieldid, string strFielditems, string strHeigherlevelid)
        {
            // 0 means the triple is absent; a value above 1 means duplicates.
            return DbHelperSQL.GetCount("select count(*) from rl_fielddict where fieldid = $1 and fielditems = $2 and heigherlevelid = $3", strFieldid, strFielditems, strHeigherlevelid);
        }

        public transitinfo ins_fielddict(string strFieldid, string strFielditems, string strHeigherlevelid)
        {
            return DbHelperSQL.ExecuteSql("insert into rl_fielddict (fieldid, fielditems, heigherlevelid) values ($1, $2, $3)", strFieldid, strFielditems, strHeigherlevelid);
        }

        /// <summary>
        /// 某字段某上级下的字典项
        /// </summary>
        public datasetinfo select_FieldName(string strFieldid, string strHeigherlevelid)
        {
            // Ordering by id gives insertion order, so the seeded items come before the ones added
            // later.
            return DbHelperSQL.Query("select id, fielditems from rl_fielddict where fieldid = $1 and heigherlevelid = $2 order by id", strFieldid, strHeigherlevelid);
        }

        public transitinfo updateField(string strId, string strFieldName)
        {
            // $1 is the id and $2 the new text. Only fielditems changes, so archives that store
            // this id show the new text.
            return DbHelperSQL.ExecuteSql("update rl_fielddict set fielditems = $2 where id::text = $1", strId, strFieldName);
        }

        public transitinfo delField_id(string strId)
        {
            // Archive rows that hold this id are left as they are.
            return DbHelperSQL.ExecuteSql("delete from rl_fielddict where id::text = $1", strId);
        }
    }
}
