// Stand-in for Android.Database of Mono.Android: the cursor over rows that a content resolver
// query returns.
namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }

        bool MoveToFirst();

        int GetColumnIndex(string columnName);

        int GetColumnIndexOrThrow(string columnName);

        string GetString(int columnIndex);

        void Close();
    }

    /// <summary>
    /// android.database.MatrixCursor: a cursor over rows held in memory.
    /// </summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new List<object[]>();
        int position = -1;

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        /// <summary>
        /// Unlike Android's MatrixCursor, which throws when a row's value count differs from the
        /// column count, this stub adds any row unchecked.
        /// </summary>
        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public int Count => rows.Count;

        public bool MoveToFirst()
        {
            position = 0;
            return rows.Count > 0;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        public int GetColumnIndexOrThrow(string columnName)
        {
            int index = GetColumnIndex(columnName);
            if (index < 0)
            {
                throw new ArgumentException($"column '{columnName}' does not exist");
            }
            return index;
        }

        /// <summary>Throws like CursorIndexOutOfBoundsException when not on a row.</summary>
        public string GetString(int columnIndex)
        {
            if (position < 0 || position >= rows.Count)
            {
                throw new IndexOutOfRangeException($"Index {position} requested, with a size of {rows.Count}");
            }
            return rows[position][columnIndex]?.ToString();
        }

        /// <summary>
        /// Does nothing here; Android's close marks the cursor closed.
        /// </summary>
        public void Close()
        {
        }
    }
}
