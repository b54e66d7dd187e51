/*
 * Builds and parses protocol packets in one byte array. Writers append at mSize and grow the array
 * as needed; readers take from mPos, which only moves forward, so fields must be read in the order
 * they were written. All numbers are little-endian, and strings carry an int32 byte count in
 * front.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

// One packet of the game's protocol: a growable little-endian byte buffer with one read position.
// What the game sends is [command][payload]; TCPConnecter puts [length] (the whole frame, itself included) in front.
// What it receives is the whole frame: [length][command][error][payload].
public class Packet
{
    protected byte[] mBuf;
    protected int mSize = 0;
    protected int mPos = 0;

    protected static readonly byte[] mDesKey = Encoding.ASCII.GetBytes("garvoTia");

    public Packet() : this(64)
    {
    }

    public Packet(int capacity)
    {
        mBuf = new byte[Math.Max(capacity, 4)];
    }

    // a received frame, read from its start
    public Packet(byte[] data)
    {
        // The given array becomes the buffer itself, read from position 0.
        mBuf = data;
        mSize = data.Length;
    }

    public int size() { return mSize; }
    public int pos() { return mPos; }

    // the buffer itself: its first size() bytes are the packet
    public byte[] bytes() { return mBuf; }

    protected void grow(int n)
    {
        // A 64-byte buffer holding 62 bytes that takes an int32 grows to Math.Max(128, 66) = 128
        // bytes; only the first mSize bytes are copied.
        if (mSize + n <= mBuf.Length) return;

        byte[] t = new byte[Math.Max(mBuf.Length * 2, mSize + n)];
        Buffer.BlockCopy(mBuf, 0, t, 0, mSize);
        mBuf = t;
    }

    protected void need(int n)
    {
        // A negative count, such as a corrupt length prefix, or a count past the end of the data
        // throws.
        if (n < 0 || mPos + n > mSize)
            throw new IndexOutOfRangeException("Packet: read of " + n + " bytes at " + mPos + " of " + mSize);
    }

    public void writeInt32(int v)
    {
        grow(4);
        mBuf[mSize++] = (byte)v;
        mBuf[mSize++] = (byte)(v >> 8);
        mBuf[mSize++] = (byte)(v >> 16);
        mBuf[mSize++] = (byte)(v >> 24);
    }

    public int readInt32()
    {
        need(4);
        // Bytes 01 02 00 00 give 0x0201 = 513.
        int v = mBuf[mPos] | (mBuf[mPos + 1] << 8) | (mBuf[mPos + 2] << 16) | (mBuf[mPos + 3] << 24);
        mPos += 4;
        return v;
    }

    public void writeInt8(int v)
    {
        grow(1);
        mBuf[mSize++] = (byte)v;
    }

    public int readInt8()
    {
        need(1);
        // The byte is read as signed, so 0xFF comes back as -1; writeInt8 keeps only the low 8
        // bits of its value.
        return (sbyte)mBuf[mPos++];
    }

    public void writeBool(bool b)
    {
        writeInt8(b ? 1 : 0);
    }

    public bool readBool()
    {
        return readInt8() != 0;
    }

    public void writeFloat(float f)
    {
        // The float's IEEE bits are taken as an int in the machine's byte order, then written
        // little-endian by writeInt32, so 1.0f goes out as 00 00 80 3F on any platform.
        writeInt32(BitConverter.ToInt32(BitConverter.GetBytes(f), 0));
    }

    public float readFloat()
    {
        return BitConverter.ToSingle(BitConverter.GetBytes(readInt32()), 0);
    }

    public void writeVector3(float x, float y, float z)
    {
        writeFloat(x);
        writeFloat(y);
        writeFloat(z);
    }

    public Vector3 readVector3()
    {
        float x = readFloat();
        float y = readFloat();
        float z = readFloat();
        return new Vector3(x, y, z);
    }

    public void writeVector4(float x, float y, float z, float w)
    {
        writeFloat(x);
        writeFloat(y);
        writeFloat(z);
        writeFloat(w);
    }

    public Vector4 readVector4()
    {
        float x = readFloat();
        float y = readFloat();
        float z = readFloat();
        float w = readFloat();
        return new Vector4(x, y, z, w);
    }

    // raw bytes, no length in front
    public void writeBinary(byte[] data)
    {
        grow(data.Length);
        Buffer.BlockCopy(data, 0, mBuf, mSize, data.Length);
        mSize += data.Length;
    }

    public byte[] readBinary(int length)
    {
        need(length);
        byte[] data = new byte[length];
        Buffer.BlockCopy(mBuf, mPos, data, 0, length);
        mPos += length;
        return data;
    }

    // [int32 byte count][bytes]
    public void writeString(string s)
    {
        // Characters outside ASCII are turned into '?' here; writeUTF8String keeps them.
        byte[] data = Encoding.ASCII.GetBytes(s);
        writeInt32(data.Length);
        writeBinary(data);
    }

    public string readString()
    {
        return Encoding.ASCII.GetString(readBinary(readInt32()));
    }

    public void writeUTF8String(string s)
    {
        byte[] data = Encoding.UTF8.GetBytes(s);
        writeInt32(data.Length);
        writeBinary(data);
    }

    public string readUTF8String()
    {
        return Encoding.UTF8.GetString(readBinary(readInt32()));
    }

    // [int32 byte count][DES (CBC, PKCS7) of the UTF-8 bytes]
    public void writeDESString(string s)
    {
        byte[] plain = Encoding.UTF8.GetBytes(s);
        byte[] data;
        using (DES des = DES.Create())
        {
            // The same static 8 bytes are passed as key and IV, so readDESString, which uses the
            // same pair, is what decodes this field. The padded cipher text is always a multiple
            // of 8 bytes.
            data = des.CreateEncryptor(mDesKey, mDesKey).TransformFinalBlock(plain, 0, plain.Length);
        }
        writeInt32(data.Length);
        writeBinary(data);
    }

    public string readDESString()
    {
        byte[] data = readBinary(readInt32());
        byte[] plain;
        using (DES des = DES.Create())
        {
            plain = des.CreateDecryptor(mDesKey, mDesKey).TransformFinalBlock(data, 0, data.Length);
        }
        return Encoding.UTF8.GetString(plain);
    }
}
