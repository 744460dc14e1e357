using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MyIails;

/// <summary>
/// Builds the payload of the next packet (Push*, sent by GSocket.SendMsg) and reads payloads of
/// received packets (GetBufTo*, each moving the ByteArray's Index on). Everything is little-endian;
/// a string is its UTF-16 byte count as a word followed by the bytes, as the data tables hold
/// them; a struct is its fields in order, an array field holding the count its myatt attribute
/// gives (without one, a word count first).
/// An instance wraps one received payload for handlers that read it with TPGetVariable.
/// </summary>
public class TPacket
{
    /// <summary>
    /// A packet length is a ushort, so a payload holds at most 65535 minus the header.
    /// </summary>
    public const int MAX_BUF = 65535 - 6;

    static byte[] mSendBuf = new byte[MAX_BUF];
    static int mSendLen;

    /// <summary>
    /// Holds a payload moved aside by SendBufToTemp, to be appended to another request later.
    /// </summary>
    public static ByteArray TempBuf;

    ByteArray mBuf;

    public TPacket(ByteArray buf)
    {
        mBuf = buf;
    }

    public T TPGetVariable<T>()
    {
        return (T)ReadValue(typeof(T), ref mBuf, null);
    }

    #region Send buffer

    /// <summary>
    /// The bytes pushed since the last send; SendMsg takes them and empties the buffer.
    /// </summary>
    public static ByteArray TakeSendBuf()
    {
        byte[] data = new byte[mSendLen];
        Buffer.BlockCopy(mSendBuf, 0, data, 0, mSendLen);
        ByteArray buf = new ByteArray(data, mSendLen);
        mSendLen = 0;
        return buf;
    }

    /// <summary>
    /// Moves what has been pushed so far into TempBuf and empties the send buffer.
    /// </summary>
    public static void SendBufToTemp()
    {
        TempBuf = TakeSendBuf();
    }

    static void PushRaw(byte[] src, int offset, int count)
    {
        if (mSendLen + count > MAX_BUF)
        {
            D.error(string.Format("TPacket overflow: {0} + {1} bytes", mSendLen, count));
            return;
        }
        Buffer.BlockCopy(src, offset, mSendBuf, mSendLen, count);
        mSendLen += count;
    }

    static void PushLE(ulong value, int count)
    {
        if (mSendLen + count > MAX_BUF)
        {
            D.error(string.Format("TPacket overflow: {0} + {1} bytes", mSendLen, count));
            return;
        }
        for (int i = 0; i < count; i++)
        {
            mSendBuf[mSendLen++] = (byte)(value >> (8 * i));
        }
    }

    public static void PushByte(byte value) { PushLE(value, 1); }
    public static void PushByte(sbyte value) { PushLE((byte)value, 1); }
    public static void PushByte(bool value) { PushLE(value ? 1UL : 0UL, 1); }
    public static void PushWord(ushort value) { PushLE(value, 2); }
    public static void PushWord(short value) { PushLE((ushort)value, 2); }
    public static void PushDWord(uint value) { PushLE(value, 4); }
    public static void PushDWord(int value) { PushLE((uint)value, 4); }
    public static void PushFloat(float value) { PushLE((uint)BitConverter.SingleToInt32Bits(value), 4); }

    public static void PushString(string value)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(value ?? string.Empty);
        PushWord((ushort)bytes.Length);
        PushRaw(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Appends the first Size bytes of buf.
    /// </summary>
    public static void PushBuf(ByteArray buf)
    {
        if (buf.Data == null || buf.Size <= 0)
            return;
        PushRaw(buf.Data, 0, buf.Size);
    }

    public static void PushType<T>(T value)
    {
        WriteValue(typeof(T), value, null);
    }

    static void WriteValue(Type type, object value, FieldInfo field)
    {
        if (type.IsEnum)
            type = Enum.GetUnderlyingType(type);

        if (type == typeof(byte)) PushByte((byte)value);
        else if (type == typeof(sbyte)) PushByte((sbyte)value);
        else if (type == typeof(bool)) PushByte((bool)value);
        else if (type == typeof(ushort)) PushWord((ushort)value);
        else if (type == typeof(short)) PushWord((short)value);
        else if (type == typeof(uint)) PushDWord((uint)value);
        else if (type == typeof(int)) PushDWord((int)value);
        else if (type == typeof(ulong)) PushLE((ulong)value, 8);
        else if (type == typeof(long)) PushLE((ulong)(long)value, 8);
        else if (type == typeof(float)) PushFloat((float)value);
        else if (type == typeof(double)) PushLE((ulong)BitConverter.DoubleToInt64Bits((double)value), 8);
        else if (type == typeof(string)) PushString((string)value);
        else if (type.IsArray)
        {
            Array ay = value as Array;
            Type elem = type.GetElementType();
            int count = ArrayCount(field);
            if (count < 0)
            {
                count = ay == null ? 0 : ay.Length;
                PushWord((ushort)count);
            }
            for (int i = 0; i < count; i++)
            {
                object item = (ay != null && i < ay.Length) ? ay.GetValue(i) : DefaultOf(elem);
                WriteValue(elem, item, null);
            }
        }
        else if (type.IsValueType)
        {
            if (value == null)
                value = Activator.CreateInstance(type);
            foreach (FieldInfo f in Fields(type))
                WriteValue(f.FieldType, f.GetValue(value), f);
        }
        else
        {
            D.error("TPacket cannot write " + type.Name);
        }
    }

    #endregion

    #region Read

    [ThreadStatic]
    static bool mReadFailed;

    static bool Check(ref ByteArray buf, int count)
    {
        if (buf.Data == null || buf.Index + count > buf.Size)
        {
            mReadFailed = true;
            D.error(string.Format("TPacket read past end: index {0} + {1} > size {2}", buf.Index, count, buf.Size));
            buf.Index = buf.Size;
            return false;
        }
        return true;
    }

    static ulong GetLE(ref ByteArray buf, int count)
    {
        if (!Check(ref buf, count))
            return 0;
        ulong value = 0;
        for (int i = 0; i < count; i++)
        {
            value |= (ulong)buf.Data[buf.Index + i] << (8 * i);
        }
        buf.Index += count;
        return value;
    }

    public static byte GetBufToByte(ref ByteArray buf) { return (byte)GetLE(ref buf, 1); }
    public static bool GetBufToBool(ref ByteArray buf) { return GetLE(ref buf, 1) != 0; }
    public static ushort GetBufToWord(ref ByteArray buf) { return (ushort)GetLE(ref buf, 2); }
    public static uint GetBufToDWord(ref ByteArray buf) { return (uint)GetLE(ref buf, 4); }
    public static float GetBufToFloat(ref ByteArray buf) { return BitConverter.Int32BitsToSingle((int)GetLE(ref buf, 4)); }
    public static double GetBufToDouble(ref ByteArray buf) { return BitConverter.Int64BitsToDouble((long)GetLE(ref buf, 8)); }

    public static string GetBufToStr(ref ByteArray buf)
    {
        int length = GetBufToWord(ref buf);
        if (!Check(ref buf, length))
            return string.Empty;
        string value = Encoding.Unicode.GetString(buf.Data, buf.Index, length);
        buf.Index += length;
        return value;
    }

    /// <summary>
    /// Reads one struct; false (value left as it was) when the payload is too short.
    /// </summary>
    public static bool GetBufToType<T>(ref ByteArray buf, ref T value)
    {
        mReadFailed = false;
        object read = ReadValue(typeof(T), ref buf, null);
        if (mReadFailed)
            return false;
        value = (T)read;
        return true;
    }

    static object ReadValue(Type type, ref ByteArray buf, FieldInfo field)
    {
        Type raw = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
        object value;

        if (raw == typeof(byte)) value = GetBufToByte(ref buf);
        else if (raw == typeof(sbyte)) value = (sbyte)GetBufToByte(ref buf);
        else if (raw == typeof(bool)) value = GetBufToBool(ref buf);
        else if (raw == typeof(ushort)) value = GetBufToWord(ref buf);
        else if (raw == typeof(short)) value = (short)GetBufToWord(ref buf);
        else if (raw == typeof(uint)) value = GetBufToDWord(ref buf);
        else if (raw == typeof(int)) value = (int)GetBufToDWord(ref buf);
        else if (raw == typeof(ulong)) value = GetLE(ref buf, 8);
        else if (raw == typeof(long)) value = (long)GetLE(ref buf, 8);
        else if (raw == typeof(float)) value = GetBufToFloat(ref buf);
        else if (raw == typeof(double)) value = GetBufToDouble(ref buf);
        else if (raw == typeof(string)) value = GetBufToStr(ref buf);
        else if (raw.IsArray)
        {
            Type elem = raw.GetElementType();
            int count = ArrayCount(field);
            if (count < 0)
                count = GetBufToWord(ref buf);
            Array ay = Array.CreateInstance(elem, count);
            for (int i = 0; i < count; i++)
                ay.SetValue(ReadValue(elem, ref buf, null), i);
            value = ay;
        }
        else if (raw.IsValueType)
        {
            object boxed = Activator.CreateInstance(raw);
            foreach (FieldInfo f in Fields(raw))
                f.SetValue(boxed, ReadValue(f.FieldType, ref buf, f));
            value = boxed;
        }
        else
        {
            D.error("TPacket cannot read " + raw.Name);
            value = null;
        }

        if (type.IsEnum)
            value = Enum.ToObject(type, value);
        return value;
    }

    #endregion

    #region Struct layout

    static Dictionary<Type, FieldInfo[]> mFields = new Dictionary<Type, FieldInfo[]>();

    static FieldInfo[] Fields(Type type)
    {
        FieldInfo[] fields;
        lock (mFields)
        {
            if (!mFields.TryGetValue(type, out fields))
            {
                fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                mFields.Add(type, fields);
            }
        }
        return fields;
    }

    /// <summary>
    /// The element count a [myatt(n)] attribute fixes for an array field, or -1 without one.
    /// </summary>
    static int ArrayCount(FieldInfo field)
    {
        if (field == null)
            return -1;
        foreach (CustomAttributeData attr in field.GetCustomAttributesData())
        {
            if (attr.AttributeType.Name == "myattAttribute" && attr.ConstructorArguments.Count > 0)
                return Convert.ToInt32(attr.ConstructorArguments[0].Value);
        }
        return -1;
    }

    static object DefaultOf(Type type)
    {
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }

    #endregion

    /// <summary>
    /// Runs every queued message through the handler registered for its MsgNo and SubNo, in the
    /// order they arrived. GSocket is told first, so a handler that sends the same request again
    /// starts a fresh wait.
    /// </summary>
    public static void Handle_Commands(ref TCommands Cmds)
    {
        if (Cmds.Cmds == null)
            return;

        while (Cmds.CmdHead != Cmds.CmdTail)
        {
            TNetMsg msg = Cmds.Cmds[Cmds.CmdHead];
            Cmds.Cmds[Cmds.CmdHead] = default(TNetMsg);
            Cmds.CmdHead = (Cmds.CmdHead + 1) % Cmds.Cmds.Length;
            Cmds.MsgNo = msg.MsgNo;
            Cmds.SubNo = msg.SubNo;

            GSocket.OnReply(msg.MsgNo, msg.SubNo);

            TNetMessageProc proc = Cmds.NetMsgProcs[msg.MsgNo, msg.SubNo];
            if (proc == null)
            {
                D.warn(string.Format("No handler for {0:D3}-{1:D3} ({2} bytes)", msg.MsgNo, msg.SubNo, msg.Value.Size));
                continue;
            }
            try
            {
                proc(ref msg);
            }
            catch (Exception ex)
            {
                D.error(string.Format("Handler {0:D3}-{1:D3} raised: {2}", msg.MsgNo, msg.SubNo, ex));
            }
        }
    }
}
