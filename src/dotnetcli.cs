using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace dotnetcli
{
    internal class NETConversionMaps
    {
        internal static readonly NETConversionMaps Instance = new NETConversionMaps();

        // The .NET primitives and the host class that each converts to.
        private readonly Dictionary<Type, mxClassID> classIds = new Dictionary<Type, mxClassID>
        {
            { typeof(double), mxClassID.mxDOUBLE_CLASS },
            { typeof(float), mxClassID.mxSINGLE_CLASS },
            { typeof(sbyte), mxClassID.mxINT8_CLASS },
            { typeof(byte), mxClassID.mxUINT8_CLASS },
            { typeof(short), mxClassID.mxINT16_CLASS },
            { typeof(ushort), mxClassID.mxUINT16_CLASS },
            { typeof(int), mxClassID.mxINT32_CLASS },
            { typeof(uint), mxClassID.mxUINT32_CLASS },
            { typeof(long), mxClassID.mxINT64_CLASS },
            { typeof(ulong), mxClassID.mxUINT64_CLASS },
            { typeof(bool), mxClassID.mxLOGICAL_CLASS },
            { typeof(char), mxClassID.mxCHAR_CLASS }
        };

        internal bool IsPrimitiveType(Type t)
        {
            return classIds.ContainsKey(t);
        }

        internal mxClassID GetClassId(Type t)
        {
            return classIds[t];
        }

        internal Type GetNetType(mxClassID classId)
        {
            foreach (KeyValuePair<Type, mxClassID> pair in classIds)
            {
                if (pair.Value == classId)
                    return pair.Key;
            }
            throw new ArgumentException("The host class " + classId + " has no .NET type.");
        }

        /// <summary>
        /// The host's name of the class that t converts to: "double" for System.Double.
        /// </summary>
        internal string GetClassName(Type t)
        {
            string name = classIds[t].ToString();
            return name.Substring(2, name.Length - 8).ToLowerInvariant();
        }
    }

    /// <summary>
    /// Converts between .NET objects and host arrays: scalars (1x1), strings (a char row), 1-D arrays
    /// (1xN; Nx1 also comes back as T[]), 2-D arrays (element [i,j] at row i, column j) and jagged
    /// arrays (a cell row of rows). Anything else throws.
    /// </summary>
    internal static unsafe class NETMxArrayUtilities
    {
        internal static mxArray_tag* convertNetObjectToMxArray(object obj)
        {
            NETConversionMaps maps = NETConversionMaps.Instance;
            string text = obj as string;
            if (text != null)
                return createArray(mxClassID.mxCHAR_CLASS, 1, text.Length, text.ToCharArray());
            if (obj != null && maps.IsPrimitiveType(obj.GetType()))
            {
                Array element = Array.CreateInstance(obj.GetType(), 1);
                element.SetValue(obj, 0);
                return createArray(maps.GetClassId(obj.GetType()), 1, 1, element);
            }
            Array array = obj as Array;
            if (array != null && array.Rank == 1 && array.GetType().GetElementType().IsArray)
            {
                mxArray_tag* cell = mxArray_tag.Create(mxClassID.mxCELL_CLASS, 1, array.Length);
                for (int i = 0; i < array.Length; i++)
                    ((mxArray_tag**)cell->data)[i] = convertNetObjectToMxArray(array.GetValue(i));
                return cell;
            }
            if (array != null && maps.IsPrimitiveType(array.GetType().GetElementType()))
            {
                if (array.Rank == 1)
                    return createArray(maps.GetClassId(array.GetType().GetElementType()), 1, array.Length, array);
                if (array.Rank == 2)
                {
                    int rows = array.GetLength(0);
                    int columns = array.GetLength(1);
                    Array elements = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                            elements.SetValue(array.GetValue(i, j), i + j * rows);
                    }
                    return createArray(maps.GetClassId(array.GetType().GetElementType()), rows, columns, elements);
                }
            }
            throw new ArgumentException("Cannot convert " + (obj == null ? "null" : obj.GetType().ToString()) + " to a host array.");
        }

        internal static object convertMxArrayToNetObject(mxArray_tag* array)
        {
            int count = array->rows * array->columns;
            if (array->classId == mxClassID.mxCELL_CLASS)
            {
                if (count == 0)
                    throw new ArgumentException("An empty cell has no .NET type.");
                Array rows = null;
                for (int i = 0; i < count; i++)
                {
                    Array row = getElements(((mxArray_tag**)array->data)[i]);
                    if (rows == null)
                        rows = Array.CreateInstance(row.GetType(), count);
                    // A row of another class than the first does not fit and throws.
                    rows.SetValue(row, i);
                }
                return rows;
            }
            Array elements = getElements(array);
            if (array->classId == mxClassID.mxCHAR_CLASS && array->rows == 1)
                return new string((char[])elements);
            if (count == 1)
                return elements.GetValue(0);
            if (array->rows == 1 || array->columns == 1)
                return elements;
            Array matrix = Array.CreateInstance(elements.GetType().GetElementType(), array->rows, array->columns);
            for (int i = 0; i < array->rows; i++)
            {
                for (int j = 0; j < array->columns; j++)
                    matrix.SetValue(elements.GetValue(i + j * array->rows), i, j);
            }
            return matrix;
        }

        internal static Type getNetTypeFromMxArray(mxArray_tag* array)
        {
            return convertMxArrayToNetObject(array).GetType();
        }

        /// <summary>
        /// The elements of a host array of a class in the conversion map, column after column.
        /// </summary>
        internal static Array getElements(mxArray_tag* array)
        {
            Array elements = Array.CreateInstance(NETConversionMaps.Instance.GetNetType(array->classId), array->rows * array->columns);
            byte[] bytes = new byte[Buffer.ByteLength(elements)];
            Marshal.Copy((IntPtr)array->data, bytes, 0, bytes.Length);
            Buffer.BlockCopy(bytes, 0, elements, 0, bytes.Length);
            return elements;
        }

        /// <summary>
        /// A new host array of classId holding the primitive elements, column after column.
        /// </summary>
        internal static mxArray_tag* createArray(mxClassID classId, int rows, int columns, Array elements)
        {
            mxArray_tag* array = mxArray_tag.Create(classId, rows, columns);
            byte[] bytes = new byte[Buffer.ByteLength(elements)];
            Buffer.BlockCopy(elements, 0, bytes, 0, bytes.Length);
            Marshal.Copy(bytes, 0, (IntPtr)array->data, bytes.Length);
            return array;
        }
    }

    /// <summary>
    /// The transport object published at a URL. Its data lives in whichever process holds it.
    /// </summary>
    internal class DataTransport : MarshalByRefObject
    {
        internal static object Data;

        public object GetData()
        {
            return Data;
        }

        public void SetData(object data)
        {
            Data = data;
        }
    }

    internal static unsafe class NETDelegateFactory
    {
        /// <summary>
        /// A delegate of type that converts its arguments to host arrays, calls the host function
        /// handle fh on them and converts its answer back to the return type (none for void).
        /// </summary>
        internal static Delegate createDelegate(Type type, mxArray_tag* fh)
        {
            if (!Module1.IsDelegateType(type))
                throw new ArgumentException(type + " is not a delegate type.");
            MethodInfo invoke = type.GetMethod("Invoke");
            ParameterExpression[] parameters = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
            Expression call = Expression.Call(typeof(NETDelegateFactory).GetMethod("callFunctionHandle", BindingFlags.Static | BindingFlags.NonPublic),
                Expression.Constant((IntPtr)fh),
                Expression.NewArrayInit(typeof(object), Array.ConvertAll(parameters, p => (Expression)Expression.Convert(p, typeof(object)))));
            // The host answers in double: a primitive return type takes the answer converted to it.
            if (NETConversionMaps.Instance.IsPrimitiveType(invoke.ReturnType))
                call = Expression.Call(typeof(Convert).GetMethod("ChangeType", new[] { typeof(object), typeof(Type) }), call, Expression.Constant(invoke.ReturnType));
            Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
            return Expression.Lambda(type, body, parameters).Compile();
        }

        internal static object callFunctionHandle(IntPtr fh, object[] args)
        {
            mxArray_tag*[] hostArgs = new mxArray_tag*[args.Length];
            for (int i = 0; i < args.Length; i++)
                hostArgs[i] = NETMxArrayUtilities.convertNetObjectToMxArray(args[i]);
            mxArray_tag* answer = mxArray_tag.CallFunction((mxArray_tag*)fh, hostArgs);
            for (int i = 0; i < args.Length; i++)
            {
                if (hostArgs[i] != answer)
                    mxArray_tag.Destroy(hostArgs[i]);
            }
            if (answer == null)
                return null;
            object result = NETMxArrayUtilities.convertMxArrayToNetObject(answer);
            mxArray_tag.Destroy(answer);
            return result;
        }
    }

    internal class NETUserEventData
    {
        private readonly object source;
        private readonly string eventName;
        private readonly object arg;

        internal NETUserEventData(object source, string eventName, object arg)
        {
            this.source = source;
            this.eventName = eventName;
            this.arg = arg;
        }

        internal object getSource()
        {
            return source;
        }

        internal object getArg()
        {
            return arg;
        }

        internal string getEventName()
        {
            return eventName;
        }
    }

    internal class NETThreadLock
    {
    }

    internal unsafe class NETObjectAdapter
    {
        // The host interface that the object stands behind.
        internal readonly mcos.COSInterface* cosi;

        internal NETObjectAdapter(mcos.COSInterface* cosi)
        {
            this.cosi = cosi;
        }
    }

    /// <summary>
    /// Compares the adapter table's keys by their targets' identity, so the same object finds its
    /// adapter again through a new WeakReference.
    /// </summary>
    internal class WeakReferenceTargetComparer : IEqualityComparer<WeakReference>
    {
        public bool Equals(WeakReference x, WeakReference y)
        {
            return ReferenceEquals(x.Target, y.Target);
        }

        public int GetHashCode(WeakReference obj)
        {
            return RuntimeHelpers.GetHashCode(obj.Target);
        }
    }
}
