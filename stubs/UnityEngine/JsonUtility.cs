// Stand-in for Unity's JsonUtility: Unity's field rules (public and [SerializeField] fields, not
// [NonSerialized], static or readonly ones, no properties, no UnityEngine.Object references, no fields of
// the engine's own classes, [Serializable] classes, List<T> and arrays), with the JSON text work handed
// on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson (object o)
		{
			// A null, list or primitive passed here is handled as given.
			return Write (o, o.GetType ()).ToJsonString (new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		public static T FromJson<T> (string sJson)
		{
			using (JsonDocument oDoc = JsonDocument.Parse (sJson)) {
				// A type deriving from MonoBehaviour is built here as a new component attached to
				// no GameObject, whereas Unity's FromJson throws an ArgumentException for such
				// types.
				return (T)Read (oDoc.RootElement, typeof (T), null);
			}
		}

		public static void FromJsonOverwrite (string sJson, object o)
		{
			using (JsonDocument oDoc = JsonDocument.Parse (sJson)) {
				Fill (oDoc.RootElement, o);
			}
		}

		static IEnumerable<FieldInfo> Fields (Type oType)
		{
			List<FieldInfo> a = new List<FieldInfo> ();
			for (Type t = oType; t != null && t.Assembly != typeof (Object).Assembly && t != typeof (object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool bSerialize = (f.IsPublic || f.IsDefined (typeof (SerializeField))) && !f.IsDefined (typeof (NonSerializedAttribute)) && !f.IsInitOnly;
					if (bSerialize && IsSupported (f.FieldType)) {
						a.Insert (0, f);
					}
				}
			}
			return a;
		}

		static bool IsSupported (Type t)
		{
			if (t.IsPrimitive || t == typeof (string)) {
				return true;
			}
			if (t.IsArray) {
				return IsSupported (t.GetElementType ());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				return IsSupported (t.GetGenericArguments ()[0]);
			}
			return !typeof (Object).IsAssignableFrom (t) && t.IsDefined (typeof (SerializableAttribute), false) && t.Assembly != typeof (object).Assembly;
		}

		static JsonNode Write (object o, Type t)
		{
			if (t == typeof (string)) {
				return JsonValue.Create ((string)o ?? string.Empty);
			}
			// A null list, array or [Serializable] object becomes JSON null in this stub, whereas
			// Unity's serializer keeps no nulls and writes an empty array or an object of default
			// field values.
			if (o == null) {
				return null;
			}
			if (t.IsPrimitive) {
				return JsonSerializer.SerializeToNode (o, t);
			}
			if (o is IList aList) {
				Type tItem = t.IsArray ? t.GetElementType () : t.GetGenericArguments ()[0];
				JsonArray aJson = new JsonArray ();
				foreach (object oItem in aList) {
					aJson.Add (Write (oItem, tItem));
				}
				return aJson;
			}
			JsonObject hJson = new JsonObject ();
			foreach (FieldInfo f in Fields (o.GetType ())) {
				hJson[f.Name] = Write (f.GetValue (o), f.FieldType);
			}
			return hJson;
		}

		static object Read (JsonElement el, Type t, object oOld)
		{
			if (el.ValueKind == JsonValueKind.Null) {
				return t.IsValueType ? Activator.CreateInstance (t) : null;
			}
			if (t == typeof (string)) {
				return el.GetString ();
			}
			if (t == typeof (bool)) {
				return el.GetBoolean ();
			}
			if (t.IsPrimitive) {
				return Convert.ChangeType (el.GetDouble (), t);
			}
			if (t.IsArray || t.IsGenericType) {
				Type tItem = t.IsArray ? t.GetElementType () : t.GetGenericArguments ()[0];
				IList aList = (IList)Activator.CreateInstance (typeof (List<>).MakeGenericType (tItem));
				foreach (JsonElement elItem in el.EnumerateArray ()) {
					aList.Add (Read (elItem, tItem, null));
				}
				if (!t.IsArray) {
					return aList;
				}
				Array a = Array.CreateInstance (tItem, aList.Count);
				aList.CopyTo (a, 0);
				return a;
			}
			// as Unity makes them: the default constructor when there is one, else no constructor at all
			object o = oOld ?? ((t.GetConstructor (Type.EmptyTypes) != null || t.IsValueType) ? Activator.CreateInstance (t) : RuntimeHelpers.GetUninitializedObject (t));
			Fill (el, o);
			return o;
		}

		static void Fill (JsonElement el, object o)
		{
			foreach (FieldInfo f in Fields (o.GetType ())) {
				if (el.TryGetProperty (f.Name, out JsonElement elField)) {
					f.SetValue (o, Read (elField, f.FieldType, null));
				}
			}
		}
	}
}
