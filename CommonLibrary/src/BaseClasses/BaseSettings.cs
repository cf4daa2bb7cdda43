using System;
using System.IO;
using System.Xml.Serialization;
using LogLibrary;

namespace CommonLibrary.BaseClasses
{
    /// <summary>
    /// The folder under the user's application data that holds the program's settings and log.
    /// </summary>
    public abstract class BaseSettings
    {
        public static string Folder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DataRecovery");
            }
        }
    }

    /// <summary>
    /// One instance per settings type, read from an XML file under the user's application data
    /// on first use and written back by Save.
    /// </summary>
    public abstract class BaseSettings<T> : BaseSettings where T : BaseSettings<T>, new()
    {
        private static T instance;

        private static string FileName
        {
            get { return Path.Combine(Folder, typeof(T).FullName + ".xml"); }
        }

        public static T GetSettings()
        {
            if (instance == null)
            {
                try
                {
                    if (File.Exists(FileName))
                    {
                        using (var stream = File.OpenRead(FileName))
                        {
                            instance = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                        }
                    }
                }
                catch (Exception exc) { Log.Write(exc); }
                if (instance == null)
                {
                    instance = new T();
                }
            }
            return instance;
        }

        /// <summary>
        /// Drops the instance in memory, so the next GetSettings reads the file again.
        /// </summary>
        public static void Reload()
        {
            instance = null;
        }

        public void Save()
        {
            Directory.CreateDirectory(Folder);
            using (var stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, this);
            }
        }
    }
}
