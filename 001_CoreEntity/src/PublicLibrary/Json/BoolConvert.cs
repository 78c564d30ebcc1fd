/*
 * Newtonsoft converter that writes "Y"/"N" string flags as two display texts and reads those texts
 * back; any other string passes through unchanged.
 */
using System;
using Newtonsoft.Json;

namespace PublicLibrary.Json
{
    /// <summary>
    /// Y/N 标志与显示文字互转，例如 "是,否"：Y 写为"是"，N 写为"否"
    /// </summary>
    public class BoolConvert : JsonConverter
    {
        private readonly string[] _texts;

        public BoolConvert(string trueFalseText)
        {
            // Needs at least two comma-separated parts: "是,否" gives [是, 否]; text without a comma
            // makes any use of index 1 throw.
            _texts = trueFalseText.Split(',');
        }

        /// <summary>
        /// Only string members are converted.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string flag = value as string;
            if (flag == "Y") writer.WriteValue(_texts[0]);
            else if (flag == "N") writer.WriteValue(_texts[1]);
            else writer.WriteValue(flag);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value?.ToString();
            if (text == _texts[0]) return "Y";
            if (text == _texts[1]) return "N";
            return text;
        }
    }
}
