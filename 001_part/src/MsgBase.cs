/*
 * Turns messages into bytes and back by reflection. Write puts the 2-byte type code first, then
 * each public instance field declared by the concrete class itself, so m_sType and any field of a
 * class in between are skipped. Read walks the same field list and expects the type code to have
 * been read already. Both use Size for plain numbers: 1 byte for byte, 2 for short and ushort, and
 * 4 for any other type. Read leaves ba.position just past the last field.
 */
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of every message. On the wire a message is its m_sType, then each public field that its
/// class declares, in declaration order, big-endian; a string is its byte length in 2 bytes and its
/// UTF-8 bytes, a Long6 takes 6 bytes.
/// </summary>
public class MsgBase
{
    public short m_sType;

    public MsgBase()
    {
    }

    public virtual void Log()
    {
        Debug.Log("[" + GetType().Name + "] " + m_sType);
    }

    public void Write(ByteArray ba)
    {
        // Only the low 16 bits go out, so m_sType 0x0105 gives 01 05.
        ba.writeBytes(ByteArray.writeInt(m_sType, 2));
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            object value = field.GetValue(this);
            if (value is string)
            {
                byte[] arBytes = Encoding.UTF8.GetBytes((string)value);
                // The length counts UTF-8 bytes, not characters: "ab" gives 00 02 61 62.
                ba.writeBytes(ByteArray.writeInt(arBytes.Length, 2));
                ba.writeBytes(arBytes, 0, arBytes.Length);
            }
            else if (value is Long6)
            {
                long lValue = ((Long6)value).m_lValue;
                // Bits 32 to 47 go first and then the low 32 bits, so 0x000100000002 gives 00 01
                // 00 00 00 02 and -1 gives six FF bytes.
                ba.writeBytes(ByteArray.writeInt((int)(lValue >> 32), 2));
                ba.writeBytes(ByteArray.writeInt((int)lValue, 4));
            }
            else
            {
                // A uint goes through int so that Convert.ToInt32 does not overflow above
                // int.MaxValue: 4294967295 becomes -1 and is written as FF FF FF FF.
                ba.writeBytes(ByteArray.writeInt(Convert.ToInt32(value is uint ? (int)(uint)value : value), Size(field.FieldType)));
            }
        }
    }

    /// <summary>
    /// Fills the fields from ba at its position; the type has been read already.
    /// </summary>
    public void Read(ByteArray ba)
    {
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType;
            if (type == typeof(string))
            {
                int iLength = ByteArray.readInt(ba, 2);
                field.SetValue(this, Encoding.UTF8.GetString(ba.GetRange(ba.position, iLength).ToArray()));
                // The position moves only after decoding, and a length that runs past the end of
                // ba makes GetRange throw.
                ba.position += iLength;
            }
            else if (type == typeof(Long6))
            {
                // The high part is sign-extended through short and the low part kept unsigned
                // through uint, so six FF bytes give -1 back.
                long lHigh = (short)ByteArray.readInt(ba, 2);
                long lLow = (uint)ByteArray.readInt(ba, 4);
                field.SetValue(this, new Long6((lHigh << 32) | lLow));
            }
            else
            {
                int value = ByteArray.readInt(ba, Size(type));
                // readInt returns the bytes unsigned and the casts restore the sign, so FF FF
                // reads as 65535 and becomes -1 for a short.
                if (type == typeof(byte)) field.SetValue(this, (byte)value);
                else if (type == typeof(short)) field.SetValue(this, (short)value);
                else if (type == typeof(ushort)) field.SetValue(this, (ushort)value);
                else if (type == typeof(uint)) field.SetValue(this, (uint)value);
                else field.SetValue(this, value);
            }
        }
    }

    private static int Size(Type type)
    {
        if (type == typeof(byte)) return 1;
        if (type == typeof(short) || type == typeof(ushort)) return 2;
        return 4;
    }

    /// <summary>
    /// A 6-byte id. It converts from int and long and back to int, keeping -1, and compares by value.
    /// </summary>
    public struct Long6
    {
        public long m_lValue;

        public Long6(long lValue)
        {
            m_lValue = lValue;
        }

        /// <summary>
        /// The conversion sign-extends, so int -1 becomes long -1, and the explicit int conversion
        /// turns it back into -1.
        /// </summary>
        public static implicit operator Long6(int iValue)
        {
            return new Long6(iValue);
        }

        public static implicit operator Long6(long lValue)
        {
            return new Long6(lValue);
        }

        public static explicit operator int(Long6 value)
        {
            return (int)value.m_lValue;
        }

        public static bool operator ==(Long6 a, Long6 b)
        {
            return a.m_lValue == b.m_lValue;
        }

        public static bool operator !=(Long6 a, Long6 b)
        {
            return a.m_lValue != b.m_lValue;
        }

        public override bool Equals(object obj)
        {
            return obj is Long6 && ((Long6)obj).m_lValue == m_lValue;
        }

        public override int GetHashCode()
        {
            return m_lValue.GetHashCode();
        }

        public override string ToString()
        {
            return m_lValue.ToString();
        }

        public static bool TryParse(string szValue, out Long6 value)
        {
            long lValue;
            bool bOk = long.TryParse(szValue, out lValue);
            // When parsing fails, long.TryParse gives 0, so value is 0 while false is returned.
            value = new Long6(lValue);
            return bOk;
        }
    }
}
