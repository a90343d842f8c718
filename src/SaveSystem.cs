using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/*
 * The player's save: the user (resources, levels, tutorial, logs...) and the base (buildings,
 * obstacles, units, slots, battle cards, replays, with their timestamps). The server sends these
 * bytes when a base is loaded; offline play keeps them in files under platformSavePath, one per
 * save slot (1 is the own base, 2 the other base of a battle or a visit).
 *
 * Format: the text "SAVE", a version number, then the user and the base as one object graph
 * written with a BinaryWriter. An object is written field by field, every instance field of the
 * game's own classes (the [Serializable] data classes) and of structs, except [NonSerialized]
 * fields, events and engine objects. A class reference starts with a tag: 0 null, 1 an object
 * written earlier (its number follows), 2 a new object of the field's type, 3 a new object of
 * another type (its type name follows), so shared objects, cycles and subclasses (Tesla, Rifleman,
 * ...) come back as they were. Strings, arrays, lists, sets and dictionaries are written as their
 * length and items; other library objects are left out and read back as null.
 */
public class SaveSystem
{
	private const string header = "SAVE";
	private const int version = 1;

	public string platformSavePath;

	private int currentSaveSlotNumber = 1;

	public SaveSystem()
	{
		platformSavePath = Application.persistentDataPath + "/";
	}

	public void SetCurrentSaveSlotNumber(int saveSlotNumber)
	{
		currentSaveSlotNumber = saveSlotNumber;
	}

	/// <summary>
	/// Writes the own user and base, or with isEnemy the other base, to the current slot's file.
	/// </summary>
	public void Save(bool isEnemy)
	{
		byte[] data = isEnemy
			? ToBytes(GVar.Instance.enemyUser, GVar.Instance.enemyBase)
			: ToBytes(GVar.Instance.user, GVar.Instance.playerBase);

		File.WriteAllBytes(GetSaveFilePath(), data);
	}

	/// <summary>
	/// Loads the given save bytes, or with null the current slot's file, into the own user and base
	/// or with isEnemy into the other ones. Empty bytes are a player with no save yet: the game
	/// starts from its clean-start base. Returns whether a save was loaded.
	/// </summary>
	public bool Load(byte[] data, bool isEnemy)
	{
		if (data == null)
		{
			string path = GetSaveFilePath();
			if (!File.Exists(path))
			{
				return false;
			}
			data = File.ReadAllBytes(path);
		}

		if (data.Length == 0)
		{
			GVar.Instance.doCleanStart = true;
			if (!isEnemy)
			{
				// A new player starts with the new game's resources (GVar.InitNewGame), under the id
				// the game logs in with (0 until the server gives a new player one).
				GVar.Instance.user.userID = GVar.Instance.userId;
				GVar.Instance.user.coins = 750;
				GVar.Instance.user.supplies = 750;
				GVar.Instance.user.medals = 500;
			}
			return false;
		}

		User user;
		Base loadedBase;
		FromBytes(data, out user, out loadedBase);

		if (isEnemy)
		{
			GVar.Instance.enemyUser = user;
			GVar.Instance.enemyBase = loadedBase;
		}
		else
		{
			GVar.Instance.user = user;
			GVar.Instance.playerBase = loadedBase;
		}
		return true;
	}

	public static byte[] ToBytes(User user, Base userBase)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(header);
				writer.Write(version);
				GraphWriter graph = new GraphWriter(writer);
				graph.Write(user, typeof(User));
				graph.Write(userBase, typeof(Base));
			}
			return stream.ToArray();
		}
	}

	public static void FromBytes(byte[] data, out User user, out Base userBase)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
		{
			if (reader.ReadString() != header || reader.ReadInt32() != version)
			{
				throw new InvalidDataException("Not a save of this version");
			}
			GraphReader graph = new GraphReader(reader);
			user = (User)graph.Read(typeof(User));
			userBase = (Base)graph.Read(typeof(Base));
		}
	}

	private string GetSaveFilePath()
	{
		return platformSavePath + "save" + currentSaveSlotNumber + ".dat";
	}

	private const byte tagNull = 0;
	private const byte tagReference = 1;
	private const byte tagObject = 2;
	private const byte tagObjectOfType = 3;

	private static Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

	/// <summary>
	/// The saved fields of a game class or a struct, base class fields first.
	/// </summary>
	private static FieldInfo[] GetSavedFields(Type type)
	{
		FieldInfo[] fields;
		if (!fieldsByType.TryGetValue(type, out fields))
		{
			List<FieldInfo> fieldList = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				FieldInfo[] declared = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				List<FieldInfo> saved = new List<FieldInfo>();
				foreach (FieldInfo field in declared)
				{
					if (!field.IsNotSerialized
						&& !typeof(Delegate).IsAssignableFrom(field.FieldType)
						&& !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)
						&& !field.FieldType.IsPointer)
					{
						saved.Add(field);
					}
				}
				fieldList.InsertRange(0, saved);
			}
			fields = fieldList.ToArray();
			fieldsByType[type] = fields;
		}
		return fields;
	}

	private static bool IsGameClass(Type type)
	{
		return type.Assembly == typeof(SaveSystem).Assembly && type.IsClass
			&& !typeof(Delegate).IsAssignableFrom(type) && !typeof(UnityEngine.Object).IsAssignableFrom(type);
	}

	private static bool IsSet(Type type)
	{
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>);
	}

	private static bool IsSavedClass(Type type)
	{
		return type == typeof(string) || type.IsArray || typeof(IDictionary).IsAssignableFrom(type)
			|| typeof(IList).IsAssignableFrom(type) || IsSet(type) || IsGameClass(type);
	}

	private static Type GetItemType(Type collectionType)
	{
		if (collectionType.IsArray)
		{
			return collectionType.GetElementType();
		}
		return collectionType.IsGenericType ? collectionType.GetGenericArguments()[0] : typeof(object);
	}

	private class GraphWriter
	{
		private BinaryWriter writer;
		private Dictionary<object, int> written = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

		public GraphWriter(BinaryWriter writer)
		{
			this.writer = writer;
		}

		public void Write(object value, Type declaredType)
		{
			if (declaredType.IsValueType && Nullable.GetUnderlyingType(declaredType) == null)
			{
				WriteValueType(value, declaredType);
				return;
			}

			if (value == null || !(value.GetType().IsValueType || IsSavedClass(value.GetType())))
			{
				writer.Write(tagNull);
				return;
			}

			int number;
			if (written.TryGetValue(value, out number))
			{
				writer.Write(tagReference);
				writer.Write(number);
				return;
			}

			Type type = value.GetType();
			if (type == declaredType)
			{
				writer.Write(tagObject);
			}
			else
			{
				writer.Write(tagObjectOfType);
				writer.Write(type.AssemblyQualifiedName);
			}

			if (type.IsValueType)
			{
				WriteValueType(value, type);
				return;
			}

			written[value] = written.Count;

			if (type == typeof(string))
			{
				writer.Write((string)value);
			}
			else if (type.IsArray)
			{
				Array array = (Array)value;
				writer.Write(array.Length);
				foreach (object item in array)
				{
					Write(item, type.GetElementType());
				}
			}
			else if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)value;
				Type keyType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
				writer.Write(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					Write(entry.Key, keyType);
					Write(entry.Value, valueType);
				}
			}
			else if (value is IList || IsSet(type))
			{
				List<object> items = new List<object>();
				foreach (object item in (IEnumerable)value)
				{
					items.Add(item);
				}
				writer.Write(items.Count);
				foreach (object item in items)
				{
					Write(item, GetItemType(type));
				}
			}
			else
			{
				WriteFields(value, type);
			}
		}

		private void WriteFields(object value, Type type)
		{
			foreach (FieldInfo field in GetSavedFields(type))
			{
				Write(field.GetValue(value), field.FieldType);
			}
		}

		private void WriteValueType(object value, Type type)
		{
			if (type.IsEnum)
			{
				writer.Write(Convert.ToInt64(value));
				return;
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: writer.Write((bool)value); return;
				case TypeCode.Char: writer.Write((char)value); return;
				case TypeCode.SByte: writer.Write((sbyte)value); return;
				case TypeCode.Byte: writer.Write((byte)value); return;
				case TypeCode.Int16: writer.Write((short)value); return;
				case TypeCode.UInt16: writer.Write((ushort)value); return;
				case TypeCode.Int32: writer.Write((int)value); return;
				case TypeCode.UInt32: writer.Write((uint)value); return;
				case TypeCode.Int64: writer.Write((long)value); return;
				case TypeCode.UInt64: writer.Write((ulong)value); return;
				case TypeCode.Single: writer.Write((float)value); return;
				case TypeCode.Double: writer.Write((double)value); return;
				case TypeCode.Decimal: writer.Write((decimal)value); return;
				case TypeCode.DateTime: writer.Write(((DateTime)value).ToBinary()); return;
			}

			if (type == typeof(TimeSpan))
			{
				writer.Write(((TimeSpan)value).Ticks);
				return;
			}

			WriteFields(value, type);
		}
	}

	private class GraphReader
	{
		private BinaryReader reader;
		private List<object> read = new List<object>();

		public GraphReader(BinaryReader reader)
		{
			this.reader = reader;
		}

		public object Read(Type declaredType)
		{
			if (declaredType.IsValueType && Nullable.GetUnderlyingType(declaredType) == null)
			{
				return ReadValueType(declaredType);
			}

			byte tag = reader.ReadByte();
			if (tag == tagNull)
			{
				return null;
			}
			if (tag == tagReference)
			{
				return read[reader.ReadInt32()];
			}

			Type type = tag == tagObjectOfType ? Type.GetType(reader.ReadString(), true) : declaredType;

			if (type.IsValueType)
			{
				return ReadValueType(type);
			}

			if (type == typeof(string))
			{
				string text = reader.ReadString();
				read.Add(text);
				return text;
			}

			if (type.IsArray)
			{
				int slot = read.Count;
				read.Add(null);
				Array array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
				read[slot] = array;
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(Read(type.GetElementType()), i);
				}
				return array;
			}

			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
				read.Add(dictionary);
				Type keyType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					object key = Read(keyType);
					dictionary[key] = Read(valueType);
				}
				return dictionary;
			}

			if (typeof(IList).IsAssignableFrom(type) || IsSet(type))
			{
				object collection = Activator.CreateInstance(type);
				read.Add(collection);
				MethodInfo add = type.GetMethod("Add", new Type[] { GetItemType(type) });
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					add.Invoke(collection, new object[] { Read(GetItemType(type)) });
				}
				return collection;
			}

			object value = RuntimeHelpers.GetUninitializedObject(type);
			read.Add(value);
			ReadFields(value, type);
			return value;
		}

		private void ReadFields(object value, Type type)
		{
			foreach (FieldInfo field in GetSavedFields(type))
			{
				field.SetValue(value, Read(field.FieldType));
			}
		}

		private object ReadValueType(Type type)
		{
			if (type.IsEnum)
			{
				return Enum.ToObject(type, reader.ReadInt64());
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return reader.ReadBoolean();
				case TypeCode.Char: return reader.ReadChar();
				case TypeCode.SByte: return reader.ReadSByte();
				case TypeCode.Byte: return reader.ReadByte();
				case TypeCode.Int16: return reader.ReadInt16();
				case TypeCode.UInt16: return reader.ReadUInt16();
				case TypeCode.Int32: return reader.ReadInt32();
				case TypeCode.UInt32: return reader.ReadUInt32();
				case TypeCode.Int64: return reader.ReadInt64();
				case TypeCode.UInt64: return reader.ReadUInt64();
				case TypeCode.Single: return reader.ReadSingle();
				case TypeCode.Double: return reader.ReadDouble();
				case TypeCode.Decimal: return reader.ReadDecimal();
				case TypeCode.DateTime: return DateTime.FromBinary(reader.ReadInt64());
			}

			if (type == typeof(TimeSpan))
			{
				return new TimeSpan(reader.ReadInt64());
			}

			object value = Activator.CreateInstance(type);
			ReadFields(value, type);
			return value;
		}
	}
}
