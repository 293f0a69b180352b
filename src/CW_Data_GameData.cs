/*
 * GameDataManager builds typed row objects from constant tables using reflection. At init it scans
 * the assembly of GameData for concrete subclasses tagged with GameDataAttribute, and the
 * class-level name selects a table from ConstantDataManager. For each row it creates an instance
 * and fills every tagged field from the cell whose column matches the field's attribute name.
 * Finished objects go into one Table per type, keyed by their ID field. Callers read them through
 * GetData<T>, which goes through GetTable and then Table.GetData.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using OBRERIX.CW.SharedLibrary;

/// <summary>
/// 遊戲動態資料
/// </summary>
public class GameDataAttribute : System.Attribute
{
	/// <summary>
	/// On a class this holds the constant table name; on a field it holds the column header whose
	/// cell fills that field.
	/// </summary>
	private string _name;
	
	public GameDataAttribute(string name)
	{
		_name = name;
	}
	
	public string Name
	{
		get{ return _name; }
	}
}


/// <summary>
/// GameData的基本類別
/// </summary>
public class GameData
{
	/// <summary>
	/// 此資料的表格名稱
	/// </summary>
	private string _tableName;
	
	/// <summary>
	/// Key值
	/// </summary>
	[GameDataAttribute("編號")]
	public int ID;
	
	/// <summary>
	/// Each subclass needs a parameterless constructor, because onInit creates every row object
	/// with Activator.CreateInstance(t).
	/// </summary>
	public GameData()
	{
		
	}
}



/// <summary>
/// An empty cell leaves its ValueN field at 0, because onInit skips it instead of converting it.
/// </summary>
[GameDataAttribute("FormulaData")]
public class FormulaGameData : GameData
{
	[GameDataAttribute("變數1")]
	public float Value1;
	[GameDataAttribute("變數2")]
	public float Value2;
	[GameDataAttribute("變數3")]
	public float Value3;
	[GameDataAttribute("變數4")]
	public float Value4;
	[GameDataAttribute("變數5")]
	public float Value5;
	[GameDataAttribute("變數6")]
	public float Value6;
	[GameDataAttribute("變數7")]
	public float Value7;
	[GameDataAttribute("變數8")]
	public float Value8;
	[GameDataAttribute("變數9")]
	public float Value9;
}



/// <summary>
/// 遊戲動態資料
/// </summary>
public class GameDataManager : DataSingleton<GameDataManager>
{
	/// <summary>
	/// 所有表格的資料
	/// 資料類型為key
	/// 此table中的Dictionary, key值為從表格中ID欄位取得
	/// </summary>
	private Dictionary<Type, Table> _tables;
	
	public GameDataManager()
	{
	}

	protected override void onInit()
	{
		// Only types that live in the same assembly as GameData are considered.
		Type[] allTypes = Assembly.GetAssembly(typeof(GameData)).GetTypes();
		foreach (Type t in allTypes)
		{
			if (t.IsClass == false)
				continue;

			if (t.IsAbstract == true)
				continue;

			if (t.IsSubclassOf(typeof(GameData)) == false)
				continue;

			// Inherited attributes count here, and only the first one found supplies the table
			// name.
			object[] attrs = t.GetCustomAttributes(typeof(GameDataAttribute), true);
			if (attrs == null || attrs.Length == 0)
				continue;

			GameDataAttribute att = attrs[0] as GameDataAttribute;
			if (att == null)
			{
				UnityEngine.Debug.LogError(string.Format("找不到table GameDataAttribute(type={0})", t));
				continue;
			}

			OBRERIX.CW.SharedLibrary.ConstantData.Table tableData = ConstantDataManager.Instance.GetTable(att.Name);
			if (tableData == null)
			{
				UnityEngine.Debug.LogError(string.Format("找不到tableData(TableName={0})", att.Name));
				continue;
			}

			// A table that already exists for this type is reused, so the rows are added to it
			// rather than replacing it.
			Table table = GetTable(t);
			if (table == null)
			{
				table = new Table();
				if (_tables == null)
					_tables = new Dictionary<Type, Table>();
				
				_tables.Add(t, table);
			}
			
			foreach (KeyValuePair<int, OBRERIX.CW.SharedLibrary.ConstantData.Row> pair in tableData.Rows)
			{
				GameData gameData = Activator.CreateInstance(t) as GameData;

				// ID is a public field on GameData, so it is returned here as well and is filled
				// from its own tagged column like the subclass fields.
				System.Reflection.FieldInfo[] fields = t.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
				foreach (System.Reflection.FieldInfo fieldInfo in fields)
				{
					object[] fas = fieldInfo.GetCustomAttributes(typeof(GameDataAttribute), true);
					foreach (object fa in fas)
					{
						GameDataAttribute gda = fa as GameDataAttribute;
						if (gda == null)
							continue;

						// An empty or missing cell is skipped, and the field keeps its default
						// value.
						string cellData = pair.Value.GetData(gda.Name, null);
						if (string.IsNullOrEmpty(cellData))
							continue;
						
						try
						{
							// Convert.ChangeType uses the invariant culture, so "1.5" in a float
							// column parses the same on every device locale. A failed cell is logged and the
							// rest of the row still loads.
							fieldInfo.SetValue(gameData, Convert.ChangeType(cellData, fieldInfo.FieldType, System.Globalization.CultureInfo.InvariantCulture));
						}
						catch (Exception ex)
						{
							UnityEngine.Debug.LogError(att.Name + " 資料解析失敗！" + gda.Name + " = " + cellData + " 解析類型：" + fieldInfo.FieldType.Name + "\n" + ex.Message + "\n" + ex.StackTrace + "\n<end>");						
						}						
					}
				}

				// Rows are keyed by the parsed ID, not by the source row key. Two rows with the
				// same ID overwrite each other, and a row whose ID cell is empty or fails to parse
				// is stored under 0.
				table.AddData(gameData.ID, gameData);
			}
		}
	}

	/// <summary>
	/// 取得 表格 的資料
	/// </summary>
	public Table GetTable<TGameData>() where TGameData : GameData
	{
		return GetTable(typeof(TGameData));
	}

	/// <summary>
	/// 取得 表格 的資料
	/// </summary>
	public Table GetTable(Type type)
	{
		// Returns null both before any table is loaded and for a type that has no table.
		if (_tables == null)
			return null;

		if (_tables.ContainsKey(type) == false)
			return null;

		return _tables[type];
	}

	public T GetData<T>(int id) where T : GameData
	{
		Table t = GetTable(typeof(T));
		if (t == null)
			return null;

		// Returns null when no table exists for T. A missing id also ends as null, because
		// Table.GetData then hands back a plain GameData, which is not a T.
		return t.GetData(id) as T;
	}

	/// <summary>
	/// 表格資料
	/// </summary>
	public class Table
	{
		private Dictionary<int, GameData> _rows;

		public Table()
		{
		}

		/// <summary>
		/// 取得Table資料
		/// </summary>
		public Dictionary<int, GameData> Rows
		{
			get{ return _rows; }
		}

		/// <summary>
		/// 加入Table資料
		/// </summary>
		public void AddData(int row, GameData data)
		{
			if (_rows == null)
				_rows = new Dictionary<int, GameData>();

			// The indexer overwrites an existing row, so the last write for an ID wins.
			_rows[row] = data;
		}

		/// <summary>
		/// 取得某列資料
		/// </summary>
		public GameData GetData(int row)
		{
			if (_rows == null)
				_rows = new Dictionary<int, GameData>();

			// An unknown row is created as a blank base GameData and stays in Rows, so later reads
			// of that ID return the same placeholder.
			if (_rows.ContainsKey(row) == false)
			{
				GameData data = new GameData();
				_rows.Add(row, data);
			}

			return _rows[row];
		}
	}
}
