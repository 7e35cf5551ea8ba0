using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Elredor.ContamaticaUtils.Data
{
    /// <summary>
    /// Base of the typed tables of this namespace: rows by index, count and enumeration as typed rows.
    /// </summary>
    public class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        public TypedTable(string tableName) : base(tableName)
        {
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (DataRow row in Rows)
            {
                yield return (TRow)row;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
