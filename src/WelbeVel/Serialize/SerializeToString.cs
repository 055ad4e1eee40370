using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace WelbeVel.Serialize
{
	/// <summary>
	/// XML round trip of save records through a string.
	/// </summary>
	public static class SerializeToString
	{
		public static string XmlSerializeToString(object objectInstance)
		{
			XmlSerializer serializer = new XmlSerializer(objectInstance.GetType());
			using (StringWriter writer = new StringWriter())
			{
				serializer.Serialize(writer, objectInstance);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Returns the default (null for classes) when the text is empty or not a valid record.
		/// </summary>
		public static T XmlDeserializeFromString<T>(string objectData)
		{
			if (string.IsNullOrEmpty(objectData))
				return default(T);

			XmlSerializer serializer = new XmlSerializer(typeof(T));
			try
			{
				using (StringReader reader = new StringReader(objectData))
				{
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (System.InvalidOperationException)
			{
				return default(T);
			}
			catch (XmlException)
			{
				return default(T);
			}
		}
	}
}
