// Stand-in for JsonFx 1.x (JsonFx.Json: JsonReader, JsonWriter, JsonNameAttribute,
// JsonIgnoreAttribute): hands on to Newtonsoft.Json. Objects are written and read through their
// public instance fields and public read/write properties, named by [JsonName], skipping
// [JsonIgnore]; Newtonsoft's own attributes play no part. Enums go as their names (or [JsonName]),
// collections and nested objects read from the text replace those a constructor made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class JsonNameAttribute : Attribute
    {
        public JsonNameAttribute(string jsonName)
        {
            Name = jsonName;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    public class JsonReader
    {
        private readonly TextReader _input;

        public JsonReader(TextReader input)
        {
            _input = input;
        }

        public JsonReader(string input)
        {
            _input = new StringReader(input);
        }

        // Reads the rest of the input as one value.
        public T Deserialize<T>()
        {
            return Deserialize<T>(_input.ReadToEnd());
        }

        public object Deserialize(Type type)
        {
            // Malformed text throws Newtonsoft's exceptions, such as JsonReaderException. JsonFx
            // would throw its own JsonDeserializationException, so a catch for that type does not
            // see these failures.
            return JsonConvert.DeserializeObject(_input.ReadToEnd(), type, JsonFxSettings.Settings);
        }

        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }
    }

    public class JsonWriter
    {
        public JsonWriter(string outputFileName)
        {
            TextWriter = new StreamWriter(outputFileName, false, new UTF8Encoding(false));
        }

        public JsonWriter(TextWriter output)
        {
            TextWriter = output;
        }

        public JsonWriter(StringBuilder output)
        {
            TextWriter = new StringWriter(output);
        }

        public TextWriter TextWriter { get; }

        public void Write(object value)
        {
            TextWriter.Write(Serialize(value));
        }

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    internal static class JsonFxSettings
    {
        /// <summary>
        /// Every reader and writer shares this one fixed setup. This stub takes no
        /// JsonReaderSettings or JsonWriterSettings, so options JsonFx lets a caller change, such
        /// as pretty printing, stay as they are set here.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new JsonFxContractResolver(),
            Converters = { new JsonFxEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DateParseHandling = DateParseHandling.DateTime,
            Formatting = Formatting.None,
        };
    }

    internal sealed class JsonFxContractResolver : DefaultContractResolver
    {
        public JsonFxContractResolver()
        {
            IgnoreSerializableAttribute = true;
            IgnoreSerializableInterface = true;
            IgnoreIsSpecifiedMembers = true;
            IgnoreShouldSerializeMembers = true;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            List<JsonProperty> result = new List<JsonProperty>();
            HashSet<string> names = new HashSet<string>();
            // Most derived first, so a member hidden with `new` is written once, from the derived class.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    Add(result, names, f, f.FieldType);
                }
                foreach (PropertyInfo p in t.GetProperties(flags))
                {
                    if (p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null || p.GetSetMethod() == null)
                    {
                        continue;
                    }
                    Add(result, names, p, p.PropertyType);
                }
            }
            return result;
        }

        private void Add(List<JsonProperty> result, HashSet<string> names, MemberInfo member, Type memberType)
        {
            if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
            {
                return;
            }
            JsonNameAttribute jn = member.GetCustomAttribute<JsonNameAttribute>(true);
            string name = jn != null && !string.IsNullOrEmpty(jn.Name) ? jn.Name : member.Name;
            if (!names.Add(name))
            {
                return;
            }
            result.Add(new JsonProperty
            {
                PropertyName = name,
                UnderlyingName = member.Name,
                PropertyType = memberType,
                DeclaringType = member.DeclaringType,
                ValueProvider = CreateMemberValueProvider(member),
                Readable = true,
                Writable = !(member is FieldInfo fi && fi.IsInitOnly),
            });
        }
    }

    // Enum values travel as their names ([JsonName] on a value renames it); numbers are read too.
    internal sealed class JsonFxEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return t.IsEnum;
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            Type t = value.GetType();
            string name = Enum.GetName(t, value);
            if (name == null)
            {
                if (t.IsDefined(typeof(FlagsAttribute), false) && !char.IsDigit(value.ToString()[0]) && value.ToString()[0] != '-')
                {
                    writer.WriteValue(value.ToString());
                }
                else
                {
                    writer.WriteValue(Convert.ToInt64(value));
                }
                return;
            }
            JsonNameAttribute jn = t.GetField(name).GetCustomAttribute<JsonNameAttribute>(false);
            writer.WriteValue(jn != null ? jn.Name : name);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    if (t != objectType)
                    {
                        return null;
                    }
                    // This throws Newtonsoft's JsonSerializationException, a type that JsonFx does
                    // not declare, so a handler for JsonFx's exception types misses it.
                    throw new JsonSerializationException("Cannot convert null to " + t.Name + ".");
                case JsonToken.Integer:
                    return Enum.ToObject(t, Convert.ToInt64(reader.Value));
                case JsonToken.String:
                    string text = (string)reader.Value;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        JsonNameAttribute jn = f.GetCustomAttribute<JsonNameAttribute>(false);
                        if (jn != null && jn.Name == text)
                        {
                            return f.GetValue(null);
                        }
                    }
                    return Enum.Parse(t, text, true);
                default:
                    throw new JsonSerializationException("Unexpected token " + reader.TokenType + " for enum " + t.Name + ".");
            }
        }
    }
}
