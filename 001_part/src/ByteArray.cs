using System;
using System.Collections.Generic;

/// <summary>
/// A byte list with a read position. Numbers are written and read big-endian in a given count of
/// bytes; reading moves the position forward.
/// </summary>
public class ByteArray : List<byte>
{
    public int position;

    public ByteArray()
    {
    }

    public ByteArray(ByteArray source, int iOffset, int iLength)
    {
        AddRange(source.GetRange(iOffset, iLength));
    }

    public void writeByte(int value)
    {
        Add((byte)value);
    }

    public void writeBytes(ByteArray data)
    {
        AddRange(data);
    }

    public void writeBytes(byte[] data, int iOffset, int iLength)
    {
        for (int i = 0; i < iLength; i++)
        {
            Add(data[iOffset + i]);
        }
    }

    public byte readUnsignedByte()
    {
        return this[position++];
    }

    /// <summary>
    /// The low iCount bytes of value, most significant first. For example, 0x0102 in 3 bytes gives
    /// 00 01 02.
    /// </summary>
    public static ByteArray writeInt(int value, int iCount)
    {
        ByteArray rtn = new ByteArray();
        for (int i = iCount - 1; i >= 0; i--)
        {
            rtn.Add((byte)(value >> (8 * i)));
        }
        return rtn;
    }

    /// <summary>
    /// Reads iCount bytes, most significant first, as an unsigned number; 4 bytes fill the int.
    /// </summary>
    public static int readInt(ByteArray ba, int iCount)
    {
        int value = 0;
        for (int i = 0; i < iCount; i++)
        {
            value = (value << 8) | ba.readUnsignedByte();
        }
        return value;
    }
}
