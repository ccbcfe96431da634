/*
 * Frames a byte stream into 20-byte blocks: 16 payload bytes, two 0xFF bytes, then a 16-bit
 * checksum stored high byte first. Writes emit a block when 16 bytes collect, and flush pads a
 * partial block. Reads load a whole block and return its payload bytes one by one. Reading and
 * writing share the buffer and count, so mixing them on one instance mixes their positions.
 */
using System;
using System.IO;

namespace wt1c
{
    public class wfte1_checksum
    {
        Stream fs;
        byte[] buffer;
        int count = 0;
        UInt16 checksum = 0xFFFF;
        bool valid = false;
        public wfte1_checksum(Stream data)
        {
            fs = data;
            buffer = new byte[20];
        }
        public void write(byte[] data, int start, int count) 
        {
            for(int i = 0; i < count; i++) {
                writeByte(data[start + i]);
            }
        }
        public void flush()
        {
            if (count != 0) {
                // Zero padding leaves the checksum unchanged, since subtracting zero changes
                // nothing.
                while (count < 16) {
                    buffer[count] = 0;
                    count++;
                }
                buffer[16] = 0xFF;
                buffer[17] = 0xFF;
                buffer[18] = (byte)(checksum / 256);
                buffer[19] = (byte)(checksum % 256);
                fs.Write(buffer, 0, 20);
                checksum = 0xFFFF;
                count = 0;
            }
        }
        public void writeByte(byte val) 
        {
            buffer[count++] = val;
            // Wraps modulo 65536, so 0xFFFF minus 0x10 gives 0xFFEF.
            checksum -= val;
            if (count >= 16) {
                buffer[16] = 0xFF;
                buffer[17] = 0xFF;
                buffer[18] = (byte)(checksum / 256);
                buffer[19] = (byte)(checksum % 256);
                fs.Write(buffer, 0, 20);
                checksum = 0xFFFF;
                count = 0;
            }
        }
        public void readBytes(byte[] data, int offset, int bytes)
        {
            for(int i = 0; i < bytes; i++) {
                data[i + offset] = readByte();
            }
        }
        public byte readByte() 
        {
            // Loads a fresh block on the first call and after 16 payload bytes, so bytes 16 to 19
            // are never returned.
            if (!valid || count >= 16) {
                fs.Read(buffer, 0, 20);
                count = 0;
                valid = true;
            }
            return buffer[count++];
        }
    }
}
