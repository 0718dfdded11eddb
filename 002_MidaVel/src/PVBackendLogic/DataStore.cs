/*
 * Holds one loaded resource for the backend and reads or writes its public fields by name, so
 * "life" on the player store is Player.life. A value is converted to the field's type (an int
 * into a long field).
 */
using System;
using System.Reflection;

namespace PVBackendLogic
{
	public class DataStore
	{
		public object Data { get; private set; }

		public DataStore(object data)
		{
			Data = data;
		}

		/// <summary>
		/// Null when the resource has no such field.
		/// </summary>
		public object GetData(string key)
		{
			FieldInfo field = Data.GetType().GetField(key);
			return field == null ? null : field.GetValue(Data);
		}

		public T GetData<T>(string key, T defaultValue)
		{
			object value = GetData(key);
			return value is T ? (T)value : defaultValue;
		}

		public void SetData(string key, object value)
		{
			FieldInfo field = Data.GetType().GetField(key);
			if (field == null)
			{
				throw new MissingFieldException(Data.GetType().Name, key);
			}
			field.SetValue(Data, value is IConvertible ? Convert.ChangeType(value, field.FieldType) : value);
		}
	}
}
