using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BrireVex
{
    /// <summary>
    /// Deep copy through binary serialization, and shallow property copies through reflection.
    /// </summary>
    internal static class ObjectCopier
    {
        /// <summary>
        /// Perform a deep Copy of the object, using binary serialization.
        /// </summary>
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <returns>The copied object.</returns>
        public static T Clone<T>(T source)
        {
            // Checked before the null test, so a null passed as a non-serializable type still
            // throws. Only the declared type is checked; a serializable type holding
            // non-serializable members fails later inside Serialize.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();

            T target = default(T);

            using (stream)
            {
                formatter.Serialize(stream, source);
                // Serialize leaves the position at the end of the stream; without rewinding,
                // Deserialize would start reading past the written data.
                stream.Seek(0, SeekOrigin.Begin);
                target = (T)formatter.Deserialize(stream);
            }

            return target;
        }

        /// <summary>
        /// Copy properties from one object to another
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <param name="destination">The object instance to paste.</param>
        public static void CopyProperties<T>(T source, T destination)
        {
            System.Reflection.PropertyInfo[] srcFields = null;
            // Only public instance properties of the declared T are read, not those of the runtime
            // type.
            srcFields = typeof(T).GetProperties();
            ObjectCopier.PropertyHandler.SetProperties(false, srcFields, source, destination);
        }

        /// <summary>
        /// Copy only the properties that contain non-null or non-zero values
        /// </summary>
        /// <typeparam name="T">The type of the objects.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <param name="destination">The object instance to paste.</param>
        public static void CopyOnlyNonNullProperties<T>(T source, T destination)
        {
            System.Reflection.PropertyInfo[] srcFields = null;
            srcFields = typeof(T).GetProperties();
            // Only int properties equal to zero and properties declared as object holding null are
            // skipped; null strings and other reference types are still copied.
            ObjectCopier.PropertyHandler.SetProperties(true, srcFields, source, destination);      
        }

        /// <summary>
        /// Helpers for copying property values between objects
        /// </summary>
        public class PropertyHandler
        {
            /// <summary>
            /// Copy properties with matching names from one object to another
            /// </summary>
            /// <param name="fromFields">The properties to read.</param>
            /// <param name="toFields">The properties to write.</param>
            /// <param name="fromRecord">The object instance to copy.</param>
            /// <param name="toRecord">The object instance to paste.</param>
            public static void SetProperties(System.Reflection.PropertyInfo[] fromFields, System.Reflection.PropertyInfo[] toFields, object fromRecord, object toRecord)
            {
                System.Reflection.PropertyInfo fromField = null;
                System.Reflection.PropertyInfo toField = null;

                try
                {
                    if (fromFields == null)
                    {
                        return;
                    }

                    if (toFields == null)
                    {
                        return;
                    }

                    // Pairs properties by name only; a name match with different types makes
                    // SetValue throw. Properties with no match are left untouched, and the first
                    // match wins.
                    for (int i = 0; i < fromFields.Length; i++)
                    {
                        fromField = fromFields[i];

                        for (int j = 0; j < toFields.Length; j++)
                        {
                            toField = toFields[j];

                            if (fromField.Name == toField.Name)
                            {
                                toField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Rethrowing keeps the original stack trace, so the caller sees exactly where
                    // SetValue or GetValue failed.
                    throw;
                }

            }

            /// <summary>
            /// Copy properties from one object to another, optionally skipping zero integers and null objects
            /// </summary>
            /// <param name="bOnlyCopyNonNullValue">Whether to skip zero integers and null objects.</param>
            /// <param name="fromFields">The properties to copy.</param>
            /// <param name="fromRecord">The object instance to copy.</param>
            /// <param name="toRecord">The object instance to paste.</param>
            public static void SetProperties(bool bOnlyCopyNonNullValue, System.Reflection.PropertyInfo[] fromFields, object fromRecord, object toRecord)
            {
                System.Reflection.PropertyInfo fromField = null;

                try
                {
                    if (fromFields == null)
                    {
                        return;
                    }

                    for (int i = 0; i < fromFields.Length; i++)
                    {
                        fromField = fromFields[i];
                        // A property without a setter (get-only or computed) is not copied.
                        if (!fromField.CanWrite)
                        {
                            continue;
                        }

                        // Properties of one shared type are used for both objects, so both records
                        // must be of that type or derived from it.
                        if (bOnlyCopyNonNullValue == false)
                        {
                            fromField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                        }
                        else
                        {
                            object fromObject = fromField.GetValue(fromRecord, null);

                            // An int property is boxed by GetValue, so the unboxing cast to int
                            // succeeds here.
                            if (fromField.PropertyType == typeof(int))
                            {
                                if ((int)fromObject != 0)
                                {
                                    // The getter runs again here rather than reusing fromObject,
                                    // so a property whose getter has side effects is read twice.
                                    fromField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                                }
                            }
                            else if (fromField.PropertyType == typeof(object))
                            {
                                if (fromObject != null)
                                {
                                    fromField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                                }
                            }
                            else
                            {
                                // Any other type, including nullable ints and strings, is copied
                                // whatever its value.
                                fromField.SetValue(toRecord, fromField.GetValue(fromRecord, null), null);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    throw;
                }
            }
        }  
    }
}
