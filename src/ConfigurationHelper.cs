/*
 * Reads and writes the appSettings and connectionStrings sections of the configuration file tied
 * to a given executable path, and can decrypt a section on read or encrypt it on write. Every
 * public call opens the file again through GetConfiguration and fetches the section. It then
 * either projects the entries into key/value pairs or edits them in memory and saves. Key lookups
 * ignore case and stop at the first match. Try methods report whether a key was found and fall
 * back to the caller's default. Write methods update a matching entry or add one, then save.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace IXRARIO.Platform.Common
{
    /// <summary>
    /// 配置文件处理工具
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Name of the built-in .NET provider that encrypts sections with the Windows Data
        /// Protection API; ProtectSection passes it when a section is not yet encrypted.
        /// </summary>
        private const string protectionProvider_ = "DataProtectionConfigurationProvider";
        /// <summary>
        /// 打开一个目标程序配置文件接口
        /// </summary>
        private static Configuration GetConfiguration(string location)
        {
            // An empty path is rejected with the same exception as null; OpenExeConfiguration then
            // loads the configuration file that belongs to that executable path.
            if (string.IsNullOrEmpty(location))
            {
                throw new ArgumentNullException("location");
            }

            return ConfigurationManager.OpenExeConfiguration(location);
        }
        /// <summary>
        /// 保护配置区段
        /// </summary>
        private static S ProtectSection<S>(S section)
            where S : ConfigurationSection
        {
            if(object.ReferenceEquals(section, null))
            {
                throw new ArgumentNullException("section");
            }

            // Encrypts only a section that is still plain, so a second call does not encrypt
            // again; the change reaches disk only when the owning Configuration is saved.
            if(section.SectionInformation.IsProtected == false)
            {
                section.SectionInformation.ProtectSection(protectionProvider_);
            }

            return section;
        }
        /// <summary>
        /// 取消已加密配置区段的保护
        /// </summary>
        private static S UnprotectSection<S>(S section)
            where S : ConfigurationSection
        {
            if (object.ReferenceEquals(section, null))
            {
                throw new ArgumentNullException("section");
            }

            // Decrypts only an encrypted section and returns a plain one as is; nothing is written
            // back here, and the read methods never call Save.
            if (section.SectionInformation.IsProtected == true)
            {
                section.SectionInformation.UnprotectSection();
            }

            return section;
        }
        /// <summary>
        /// 获取AppSetting配置区段
        /// </summary>
        private static AppSettingsSection GetAppSettingsSection(Configuration source, bool unprotect = false)
        {
            // Both the configuration and its section are required; with unprotect false the
            // section is returned untouched, otherwise it is first decrypted in memory.
            if (object.ReferenceEquals(source, null))
            {
                throw new ArgumentNullException("source");
            }
            if (object.ReferenceEquals(source.AppSettings, null))
            {
                throw new ArgumentNullException("source.AppSettings");
            }

            if(unprotect == false)
            {
                return source.AppSettings;
            }

            return UnprotectSection(source.AppSettings);
        }
        /// <summary>
        /// 获取ConnectionStrings配置区段
        /// </summary>
        private static ConnectionStringsSection GetConnectionStringsSection(Configuration source, bool unprotect = false)
        {
            if (object.ReferenceEquals(source, null))
            {
                throw new ArgumentNullException("source");
            }
            if (object.ReferenceEquals(source.ConnectionStrings, null))
            {
                throw new ArgumentNullException("source.ConnectionStrings");
            }

            if (unprotect == false)
            {
                return source.ConnectionStrings;
            }

            return UnprotectSection(source.ConnectionStrings);
        }

        /// <summary>
        /// 读取配置文件中的AppSettings配置区段
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> ReadAppSettings(string configLocation, bool unprotect = false)
        {
            // The file is opened and the section fetched at once, but the projection below is
            // lazy: a pair is built for each entry only as the caller enumerates.
            Configuration config = GetConfiguration(configLocation);
            AppSettingsSection section = GetAppSettingsSection(config, unprotect);

            return section.Settings.Cast<KeyValueConfigurationElement>().Select<KeyValueConfigurationElement, KeyValuePair<string, string>>((element) =>
            {
                return new KeyValuePair<string, string>(element.Key, element.Value);
            });
        }

        /// <summary>
        /// 读取AppSettings配置区段中指定配置项的值
        /// </summary>
        public static string ReadAppSettingsValue(string configLocation, string key, string defValue, bool unprotect = false)
        {
            string value = defValue;
            // The out parameter overwrites value either way, and when no key matches the Try call
            // sets it to defValue, so both branches return the same default.
            if (TryReadAppSettingsValue(configLocation, key, defValue,out value, unprotect))
            {
                return value;
            }

            return defValue;
        }

        /// <summary>
        /// 读取AppSettings配置区段中指定配置项的值并转换成指定类型
        /// </summary>
        public static R ReadAppSettingsValue<R>(string configLocation, string key, Func<string, R> converter, R defValue, bool unprotect = false)
        {
            R value = defValue;
            // Works like the string overload, but the converter turns the raw text into R; an
            // exception from the converter reaches the caller instead of yielding defValue.
            if (TryReadAppSettingsValue(configLocation, key, converter,defValue,out value, unprotect))
            {
                return value;                
            }
            return defValue;
        }

        /// <summary>
        /// 读取AppSettings配置区段中指定配置项的值
        /// </summary>
        public static bool TryReadAppSettingsValue(string configLocation, string key, string defValue, out string value, bool unprotect = false)
        {
            // Convert.ToString returns a string argument unchanged, so this is the generic lookup
            // with an identity conversion.
            return TryReadAppSettingsValue<string>(configLocation, key, Convert.ToString, defValue, out value, unprotect);
        }

        /// <summary>
        /// 读取AppSettings配置区段中指定配置项的值并转换成指定类型
        /// </summary>
        public static bool TryReadAppSettingsValue<R>(string configLocation, string key, Func<string, R> converter, R defValue, out R value, bool unprotect = false)
        {
            bool ret = false;
            R retValue = defValue;

            // The converter is checked before the file is opened, so a null converter fails even
            // when the key would not be found.
            if (object.ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            // Keys match ignoring case, so key "timeout" matches an entry stored as "Timeout".
            // Because the query is lazy and the loop breaks after one item, the converter runs
            // only on the first matching entry and any later duplicates are ignored.
            var selector = from pair in ReadAppSettings(configLocation, unprotect)
                           where string.Compare(pair.Key, key, true) == 0
                           select converter(pair.Value);

            foreach (var retItem in selector)
            {
                retValue = retItem;
                ret = true;
                break;
            }

            // When nothing matched, value is defValue and the method returns false.
            value = retValue;

            return ret;
        }

        /// <summary>
        /// 写入字符串型的配置值到AppSettings配置区段中
        /// </summary>
        public static void WriteAppSettingsValue(string configLocation, string key, string value, bool protect = false)
        {
            WriteAppSettingsValue<string>(configLocation, key, value, Convert.ToString, protect);
        }

        /// <summary>
        /// 写入指定类型的配置值到AppSettings配置区段中
        /// </summary>
        public static void WriteAppSettingsValue<T>(string configLocation, string key, T value, Func<T, string> converter, bool protect = false)
        {
            bool isInnerItem = false;
            AppSettingsSection section = null;

            if (object.ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            // 获取配置接口
            Configuration config = GetConfiguration(configLocation);
            // 获取配置区段
            if (object.ReferenceEquals(section = GetAppSettingsSection(config), null))
            {
                section = new AppSettingsSection();
            }

            // 修改配置值，或添加新的配置项
            var selector = from element in section.Settings.Cast<KeyValueConfigurationElement>()
                           where string.Compare(element.Key, key, true) == 0
                           select element;
            // Sets the value of the first entry whose key matches ignoring case, keeping the key's
            // stored spelling; the flag records that no new entry is needed.
            foreach (var element in selector)
            {
                element.Value = converter(value);
                isInnerItem = true;
                break;
            }
            // With no match, a new entry is added under the key exactly as given.
            if(isInnerItem == false)
            {
                section.Settings.Add(key, converter(value));
            }

            // 加密
            if (protect)
            {
                // Encryption is applied after the edit and before Save, so the new value is
                // written in encrypted form.
                section = ProtectSection<AppSettingsSection>(section);
            }

            // 保存修改至文件
            config.Save(ConfigurationSaveMode.Modified);
        }
        /// <summary>
        /// 读取ConnectionStrings配置区段
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> ReadConnectionStrings(string configLocation, bool unprotect = false)
        {
            // Projects each connection string entry lazily into a name/connection-string pair; the
            // file is read and the section optionally decrypted before enumeration starts.
            Configuration config = GetConfiguration(configLocation);
            ConnectionStringsSection section = GetConnectionStringsSection(config, unprotect);

            return section.ConnectionStrings.Cast<ConnectionStringSettings>().Select<ConnectionStringSettings, KeyValuePair<string, string>>((settings) =>
            {
                return new KeyValuePair<string, string>(settings.Name, settings.ConnectionString);
            });
        }
        /// <summary>
        /// 读取ConnectionStrings配置区段中指定配置项的值
        /// </summary>
        public static string ReadConnectionStringsValue(string configLocation, string key, string defValue, bool unprotect = false)
        {
            string value = defValue;
            if (TryReadConnectionStringsValue(configLocation, key, defValue, out value, unprotect))
            {
                return value;
            }

            return defValue;
        }
        /// <summary>
        /// 读取ConnectionStrings配置区段中指定配置项的值
        /// </summary>
        public static bool TryReadConnectionStringsValue(string configLocation, string key, string defValue, out string value, bool unprotect = false)
        {
            bool ret = false;
            string retValue = defValue;

            // Names match ignoring case and only the first match is taken; unlike the appSettings
            // lookup there is no converter, so the raw connection string is returned.
            var selector = from pair in ReadConnectionStrings(configLocation, unprotect)
                           where string.Compare(pair.Key, key, true) == 0
                           select pair.Value;

            foreach (var retItem in selector)
            {
                retValue = retItem;
                ret = true;
                break;
            }

            value = retValue;

            return ret;
        }
        /// <summary>
        /// 写入配置值到ConnectionStrings配置区段中
        /// </summary>
        public static void WriteConnectionStringsValue(string configLocation, string key, string value, bool protect = false)
        {
            bool isInnerItem = false;
            ConnectionStringsSection section = null;

            // 获取配置接口
            Configuration config = GetConfiguration(configLocation);
            // 获取配置区段
            if (object.ReferenceEquals(section = GetConnectionStringsSection(config), null))
            {
                section = new ConnectionStringsSection();
            }

            // 修改配置值，或添加新的配置项
            var selector = from settings in section.ConnectionStrings.Cast<ConnectionStringSettings>()
                           where string.Compare(settings.Name, key, true) == 0
                           select settings;
            // Replaces the connection string of the first entry whose name matches ignoring case;
            // other settings on that entry, such as its provider name, are left as they are.
            foreach (var settings in selector)
            {
                settings.ConnectionString = value;
                isInnerItem = true;
                break;
            }
            if (isInnerItem == false)
            {
                // A new entry gets only a name and a connection string, with no provider name.
                section.ConnectionStrings.Add(new ConnectionStringSettings(key, value));
            }

            // 加密
            if (protect)
            {
                // As with appSettings, encryption follows the edit, so the section is saved
                // encrypted.
                section = ProtectSection<ConnectionStringsSection>(section);
            }

            // 保存修改至文件
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
