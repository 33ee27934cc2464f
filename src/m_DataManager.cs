/*
 * Builds five id-keyed tables when Init runs, each from a tab-separated text asset under
 * Resources/Data. Load makes one T per row and sets its fields by reflection, matched to the
 * header's names. Parse turns a cell into a field value: it splits arrays on '|' and hands each
 * item to Fill, which takes comma-separated values from one shared queue in field declaration
 * order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's data tables, read once from the text files under Resources/Data. Each file is
/// tab-separated: a header naming the key column and then the fields by name, one row per key.
/// An array separates its items with '|'; a struct lists its fields in order, separated by ','.
/// </summary>
public class m_DataManager : M_Singleton<m_DataManager>
{
    public Dictionary<int, Data_Charactor> _Data_Charactor;
    public Dictionary<int, Data_PlayerInfo> _Data_PlayerInfo;
    public Dictionary<int, Data_Task> _Data_Task;
    public Dictionary<int, Data_Scene> _Data_Scene;
    public Dictionary<int, Data_Refresh> _Data_Refresh;

    protected override void Init()
    {
        _Data_Charactor = Load<Data_Charactor>("Charactor");
        _Data_PlayerInfo = Load<Data_PlayerInfo>("PlayerInfo");
        _Data_Task = Load<Data_Task>("Task");
        _Data_Scene = Load<Data_Scene>("Scene");
        _Data_Refresh = Load<Data_Refresh>("Refresh");
    }

    private static Dictionary<int, T> Load<T>(string name) where T : new()
    {
        var table = new Dictionary<int, T>();
        // Splitting on '\n' and trimming '\r' from each line reads files with either line ending
        // the same way.
        string[] lines = ((TextAsset)Resources.Load("Data/" + name)).text.Split('\n');
        string[] header = lines[0].TrimEnd('\r').Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].TrimEnd('\r').Split('\t');
            // A row whose key cell is empty is skipped, such as the empty last line after a final
            // newline.
            if (cells[0].Length == 0)
                continue;
            // The row is kept boxed so that, when T is a struct, SetValue writes into this one box
            // and not into a copy.
            object row = new T();
            // Cells past the header are ignored, and a short row or an empty cell leaves that
            // field at its default.
            for (int j = 1; j < header.Length && j < cells.Length; j++)
            {
                FieldInfo field = typeof(T).GetField(header[j]);
                if (cells[j].Length > 0)
                    field.SetValue(row, Parse(field.FieldType, cells[j]));
            }
            // A duplicate or non-integer key throws here.
            table.Add(int.Parse(cells[0]), (T)row);
        }
        return table;
    }

    private static object Parse(Type type, string text)
    {
        if (!type.IsArray)
            return Fill(type, new Queue<string>(text.Split(',')));
        string[] items = text.Split('|');
        Array array = Array.CreateInstance(type.GetElementType(), items.Length);
        for (int i = 0; i < items.Length; i++)
            array.SetValue(Parse(type.GetElementType(), items[i]), i);
        return array;
    }

    private static object Fill(Type type, Queue<string> values)
    {
        if (type.IsPrimitive)
            return Convert.ChangeType(values.Dequeue(), type, CultureInfo.InvariantCulture);
        object value = Activator.CreateInstance(type);
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Sorting by metadata token gives declaration order, which GetFields does not promise; a
        // cell's values must follow that order.
        Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
        foreach (FieldInfo field in fields)
            field.SetValue(value, Fill(field.FieldType, values));
        return value;
    }
}
