// Stand-in for Microsoft ADO's ADODB library, which needs Windows COM: an in-memory recordset
// with only the members that ValSys uses and that its callers need to read the records back.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public enum DataTypeEnum { adVariant = 12 }

    public enum FieldAttributeEnum { adFldFixed = 16 }

    public enum CursorTypeEnum { adOpenDynamic = 2 }

    public enum LockTypeEnum { adLockOptimistic = 3 }

    public class Recordset
    {
        private readonly List<object[]> records = new List<object[]>();
        private int position;

        public Recordset()
        {
            Fields = new Fields(this);
        }

        public Fields Fields { get; }

        public int RecordCount => records.Count;

        public bool EOF => position >= records.Count;

        /// <summary>
        /// Ignores every argument and only empties the records, where ADO would open the Source.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            records.Clear();
            position = 0;
        }

        //Add one record holding the value given for each named field; it becomes the current record.
        public void AddNew(object FieldList, object Values)
        {
            object[] names = (object[])FieldList;
            object[] values = (object[])Values;
            object[] record = new object[Fields.Count];

            for (int i = 0; i < names.Length; i++)
                record[Fields[names[i]].Ordinal] = values[i];

            records.Add(record);
            position = records.Count - 1;
        }

        public void MoveFirst()
        {
            position = 0;
        }

        public void MoveNext()
        {
            position++;
        }

        internal object CurrentValue(int ordinal)
        {
            return records[position][ordinal];
        }
    }

    public class Fields
    {
        private readonly List<Field> fields = new List<Field>();
        private readonly Recordset recordset;

        internal Fields(Recordset recordset)
        {
            this.recordset = recordset;
        }

        public int Count => fields.Count;

        //A field by its ordinal or by its name, as ADO takes either.
        public Field this[object Index] => Index is string sName
            ? fields[fields.FindIndex(f => string.Equals(f.Name, sName, StringComparison.OrdinalIgnoreCase))]
            : fields[Convert.ToInt32(Index)];

        /// <summary>
        /// Only the name is kept; ADO also uses the type, size and attributes.
        /// </summary>
        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            fields.Add(new Field(recordset, Name, fields.Count));
        }
    }

    public class Field
    {
        private readonly Recordset recordset;

        internal Field(Recordset recordset, string name, int ordinal)
        {
            this.recordset = recordset;
            Name = name;
            Ordinal = ordinal;
        }

        public string Name { get; }

        internal int Ordinal { get; }

        public object Value => recordset.CurrentValue(Ordinal);
    }
}
