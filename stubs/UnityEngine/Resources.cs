// Stands in for Unity's engine API: ScriptableObject and Resources.Load, reading JSON data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.json beside this assembly: its "type" member names the class, the
		/// other members fill its serialised fields. Null when there is no such file.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
			{
				return null;
			}
			JObject json = JObject.Parse(File.ReadAllText(file));
			string typeName = (string)json["type"];
			Type type = null;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = type ?? assembly.GetType(typeName);
			}
			if (type == null)
			{
				throw new UnityException("Resources.Load: unknown type " + typeName + " in " + file);
			}
			Object result = (Object)Activator.CreateInstance(type, true);
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = new FieldResolver(),
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
			});
			using (JsonReader reader = json.CreateReader())
			{
				serializer.Populate(reader, result);
			}
			result.name = Path.GetFileName(path);
			return result;
		}

		/// <summary>Unity's serialisation rules: instance fields that are public or [SerializeField], not
		/// [NonSerialized] or read-only, including those of base classes.</summary>
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsNotSerialized)
						{
							members.Add(field);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				property.Ignored = false;
				return property;
			}
		}
	}
}
