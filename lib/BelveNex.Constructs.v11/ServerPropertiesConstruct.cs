using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BelveNex.Constructs.v11
{
    /// <summary>
    /// The settings that both servers' configuration files hold, read and written with XmlSerializer.
    /// </summary>
    public abstract class ServerPropertiesConstruct
    {
        public DataStoreType DataStore { get; set; }
        public string ConnectionString { get; set; }
        public int InterServerPort { get; set; }

        /// <summary>
        /// Fills this object from the file; throws when the file can't be read or parsed.
        /// </summary>
        public void LoadFromXml(string path)
        {
            object loaded;
            using (FileStream stream = File.OpenRead(path))
            {
                loaded = new XmlSerializer(GetType()).Deserialize(stream);
            }
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(loaded));
            }
        }

        /// <summary>
        /// Writes this object to the file.
        /// </summary>
        public void SaveToXml(string path)
        {
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(GetType()).Serialize(stream, this);
            }
        }
    }
}
