/*
 * Converts objects to and from XML with XmlSerializer, targeting a string, a file or any stream.
 * The string and file methods only prepare a stream and delegate to Serialize or Deserialize,
 * which do the work. Every method handles errors the same way: an exception is caught and kept and
 * the bool result turns false. If throwOnError is set, the finally block throws the kept
 * exception. The overloads without that flag pass true, so they throw rather than return false.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace IXRARIO.Platform.Common
{
    /// <summary>
    /// Xml处理工具类
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// 将对象序列化到字符串
        /// </summary>
        /// <param name="obj">待序列化对象</param>
        /// <param name="data">数据</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool SerializeToString(object obj, out string data)
        {
            return SerializeToString(obj, out data, true);
        }

        /// <summary>
        /// 将对象序列化到字符串
        /// </summary>
        /// <param name="obj">带序列化对象</param>
        /// <param name="data">数据</param>
        /// <param name="throwOnError">是否输出异常</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool SerializeToString(object obj, out string data, bool throwOnError)
        {
            // data stays null unless serialization succeeds and the buffer is read back.
            data = null;
            bool result = true;
            Exception exception = null;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // 序列化到内存流
                    try
                    {
                        // Serialize leaves the memory stream open, because an XmlWriter does not
                        // close its output by default, which is what allows rewinding and reading
                        // it here.
                        result = XmlHelper.Serialize(obj, memoryStream, throwOnError);

                        // 从内存流中读取数据
                        using (StreamReader streamReader = new StreamReader(memoryStream))
                        {
                            try
                            {
                                // Writing left the position at the end, so it is reset to 0;
                                // otherwise ReadToEnd would return an empty string.
                                streamReader.BaseStream.Position = 0;
                                data = (result == true) ? streamReader.ReadToEnd() : null;
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                exception = ex;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // With throwOnError true, a failure inside Serialize has already been
                        // thrown from there and lands here, to be thrown again by the outer
                        // finally.
                        result = false;
                        exception = ex;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                exception = ex;
                // 创建内存流失败
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }
            // ~end finally
            return result;
        }

        /// <summary>
        /// 将对象序列化到文件
        /// </summary>
        /// <param name="obj">待序列化对象</param>
        /// <param name="fileName">文件名</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool SerializeToFile(object obj, string fileName)
        {
            return SerializeToFile(obj, fileName, true);
        }

        /// <summary>
        /// 将对象序列化到文件
        /// </summary>
        /// <param name="obj">待序列化对象</param>
        /// <param name="fileName">文件名</param>
        /// <param name="throwOnError">是否抛出异常</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool SerializeToFile(object obj, string fileName, bool throwOnError)
        {
            bool result = true;
            Exception exception = null;

            // FileMode.Create makes a new file or empties an existing one before serialization
            // starts, even if serialization then fails.
            try
            {
                // 创建并打开文件流
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    try
                    {
                        // 序列化到文件流
                        result = XmlHelper.Serialize(obj, fileStream, throwOnError);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        exception = ex;
                    }
                    // ~序列化到文件流
                }
                // ~创建并打开文件流
            }
            catch (Exception ex)
            {
                // Reached when the file cannot be created or opened, for example in a missing
                // directory or without write access.
                result = false;
                exception = ex;
                // 创建文件流失败
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }
            // ~end finally;

            return result;
        }
        /// <summary>
        /// 序列化对象到Stream中
        /// </summary>
        public static bool Serialize(object obj, Stream stream)
        {
            return Serialize(obj, stream, true);
        }
        /// <summary>
        /// 序列化对象到Stream中
        /// </summary>
        public static bool Serialize(object obj, Stream stream, bool throwOnError)
        {
            bool result = true;
            Exception exception = null;

            // The serializer is built for the runtime type of obj, so a derived instance is
            // written with its own members; a null obj throws on GetType and is handled like any
            // other failure.
            try
            {
                // 设置Xml格式
                XmlWriterSettings xmlSettings = new XmlWriterSettings() { OmitXmlDeclaration = true };
                // 创建序列化工具
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                // 创建XmlWriter接口实现
                XmlWriter xmlWriter = XmlWriter.Create(stream, xmlSettings);

                try
                {
                    // 去除命名空间
                    XmlSerializerNamespaces xmlNamespaces = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // adding the default xsi and xsd namespace declarations to the root element.
                    xmlNamespaces.Add(string.Empty, string.Empty);

                    // 序列化
                    xmlSerializer.Serialize(xmlWriter, obj, xmlNamespaces);
                }
                finally
                {
                    // Disposing the writer flushes any buffered XML into the stream; without it
                    // the stream could be left holding only part of the document.
                    if (xmlWriter != null)
                    {
                        xmlWriter.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                exception = ex;
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }
            // ~end finally;

            return result;
        }

        /// <summary>
        /// 将对象从字符串反序列化出来
        /// </summary>
        public static bool DeserializeFromString<T>(string data, out T value)
        {
            return XmlHelper.DeserializeFromString(data, out value, true);
        }
        /// <summary>
        /// 将对象从字符串反序列化出来
        /// </summary>
        public static bool DeserializeFromString<T>(string data, out T value, bool throwOnError)
        {
            // value is default(T) whenever deserialization does not complete.
            value = default(T);
            bool result = true;
            Exception exception = null;

            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // AutoFlush pushes each Write straight into the memory stream, so the bytes
                    // are there when the position is rewound.
                    StreamWriter streamWriter = new StreamWriter(memoryStream) { AutoFlush = true };
                    try
                    {
                        try
                        {
                            streamWriter.Write(data);
                            // Rewinds to 0 so the deserializer reads the text just written; a null
                            // data writes nothing, and the empty stream then fails to deserialize.
                            memoryStream.Position = 0;

                            result = Deserialize<T>(memoryStream, out value, throwOnError);
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                            result = false;
                        }
                    }
                    finally
                    {
                        // Disposing the writer also disposes the memory stream; the second Dispose
                        // from the outer using has no further effect.
                        if (streamWriter != null)
                        {
                            streamWriter.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                result = false;
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }

            return result;
        }
        /// <summary>
        /// 将对象从文件反序列化出来
        /// </summary>
        public static bool DeserializeFromFile<T>(string fileName, out T value)
        {
            return XmlHelper.DeserializeFromFile<T>(fileName, out value, true);
        }
        /// <summary>
        /// 将对象从文件反序列化出来
        /// </summary>
        public static bool DeserializeFromFile<T>(string fileName, out T value, bool throwOnError)
        {
            value = default(T);
            bool result = true;
            Exception exception = null;
            try
            {
                // FileMode.Open requires an existing file; a missing file or no read access fails
                // here and is caught by the outer handler.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        result = Deserialize<T>(fileStream, out value, throwOnError);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        exception = ex;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures to open the file; a deserialization error arrives here only
                // when throwOnError made Deserialize throw it.
                exception = ex;
                result = false;
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }

            return result;
        }
        /// <summary>
        /// 将对象从流中反序列化出来
        /// </summary>
        public static bool Deserialize<T>(Stream stream, out T value)
        {
            return XmlHelper.Deserialize(stream, out value, true);
        }
        /// <summary>
        /// 将对象从流中反序列化出来
        /// </summary>
        public static bool Deserialize<T>(Stream stream, out T value, bool throwOnError)
        {
            // Reads from the stream's current position, not its start, so callers must position
            // the stream first, as DeserializeFromString does.
            value = default(T);
            bool result = true;
            Exception exception = null;

            try
            {
                // The serializer is built for T, so the XML root must be what XmlSerializer
                // expects for T; a mismatch or malformed XML throws and leaves value at
                // default(T).
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                value = (T)xmlSerializer.Deserialize(stream);
            }
            catch (Exception ex)
            {
                exception = ex;
                result = false;
            }
            finally
            {
                if ((throwOnError == true) && (object.ReferenceEquals(exception, null) == false))
                {
                    throw exception;
                }
            }
            return result;
        }
    }
    // ~end class XmlHelper;

}
