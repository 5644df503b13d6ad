/*
 * Checks a text hex file record by record and packs each kept record into a byte buffer, which it
 * then sends to a checker as a flash upload. The packed form of each record is its length byte,
 * two address bytes, type byte and data, without the checksum. It tracks a 64 KB upper address so
 * that data can be bounds-checked against flash. It also reads a firmware name and version from
 * record 241 and checks them against the checker. When the end record arrives, it sends the buffer
 * in one of two formats, chosen by the checker's current firmware version.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Sends a hex file (Intel HEX records, 241 = firmware name and version) to the checker's flash.
    /// </summary>
    internal class FlashUploader
    {
        /// <summary>
        /// The record type byte is matched against these values, and any other type is rejected as
        /// unknown.
        /// </summary>
        private const byte DataRecord = 0, EndOfFileRecord = 1, ExtendedAddressRecord = 4, FirmwareIDRecord = 241;

        public void ProgramFlash(ENetCheckerTalk talk, Checker4Gx checker, Stream stream, bool isFirmware)
        {
            if ((null == talk) || (null == checker) || (null == stream))
            {
                throw new ArgumentNullException("Argument can't be null!");
            }

            // A record packs into fewer bytes than its text takes (n data bytes take 11 + 2n
            // characters but pack into n + 4 bytes), so a buffer the size of the stream is large
            // enough.
            Byte[] bytes = new Byte[stream.Length];
            UInt64 upperAddressBits = 0;
            // pos is the end of the packed records kept so far and, at the end, the number of
            // bytes to send.
            int pos = 0;
            using (StreamReader sr = new StreamReader(stream))
            {
                String line;
                int lineNumber = 1;
                String name = null;
                Version version = new Version(0, 0, 0, 0);
                while ((line = sr.ReadLine()) != null)
                {
                    // The shortest record is 11 characters: the colon, two each for length, type
                    // and checksum, and four for the address.
                    if ((line.Length < 11) || (line[0] != ':'))
                        throw new ArgumentException("Bad hex record at line " + lineNumber);
                    Byte length = Byte.Parse(line.Substring(1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                    // For example, a length of 0x10 needs exactly 11 + 32 = 43 characters.
                    if (11 + 2 * length != line.Length)
                        throw new ArgumentException("Bad hex record at line " + lineNumber);

                    // The length byte is already stored, so the loop starts at 1. Hex pair i
                    // begins at 1 + 2i, which puts the address at pair 1 (index 3).
                    int tokenLength = length + 4;
                    bytes[pos] = length;
                    for (int i = 1; i < tokenLength; ++i)
                    {
                        bytes[pos + i] = Byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                    }
                    // The checksum is the last pair. With length 0x10, tokenLength is 20, so it
                    // starts at index 41 of 43.
                    Byte fileChecksum = Byte.Parse(line.Substring(1 + 2 * tokenLength, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                    Byte checksum = 0;
                    for (int i = 0; i < tokenLength; ++i)
                    {
                        checksum += bytes[pos + i];
                    }
                    // The checksum is the two's complement of the byte sum. A sum of 0x3C must be
                    // matched by a checksum of 0xC4.
                    if ((byte)-checksum != fileChecksum)
                        throw new ArgumentException("Bad checksum at line " + lineNumber);

                    bool validAddress = true;
                    switch (bytes[pos + 3])
                    {
                        case DataRecord:
                            {
                                // The full address is the upper bits plus the record's 16-bit
                                // offset. Flash ends at 0x400000, so an upper value of 0x3F0000,
                                // offset 0xFFF0 and length 16 is rejected.
                                UInt64 fullAddress = upperAddressBits + (UInt64)((bytes[pos + 1] << 8) + bytes[pos + 2]);
                                if ((fullAddress + length) >= 0x400000ul)
                                    throw new ArgumentException("Address out of the flash at line " + lineNumber);
                                break;
                            }
                        case ExtendedAddressRecord:
                            // The two data bytes become address bits 16 to 31. For example, data
                            // 00 3F gives 0x3F0000.
                            upperAddressBits = (UInt64)((bytes[pos + 4] << 8) + bytes[pos + 5]) << 16;
                            break;
                        case FirmwareIDRecord:
                            {
                                int offset = pos + 4;
                                name = ParseFirmwareIDRecord(bytes, offset, length);
                                // Two zero-terminated ASCII strings follow each other: the name,
                                // then the version. The offset skips the name and its zero byte.
                                offset += name.Length + 1;
                                // The version text may use commas, which are turned into dots
                                // before parsing, so "7,1,11,0" becomes 7.1.11.0.
                                version = new Version(ParseFirmwareIDRecord(bytes, offset, length).Replace(',', '.'));
                                // The ID record is kept only for firmware. Otherwise pos is not
                                // advanced, and the next record overwrites it.
                                validAddress = isFirmware;
                                break;
                            }
                        case EndOfFileRecord:
                            {
                                // Only firmware uploads check the name, but the version check
                                // applies to both kinds of upload.
                                if (isFirmware && (name != checker.FirmwareName))
                                    throw new ArgumentException("The file holds no firmware for this checker");
                                if (version < checker.ModelBaseFirmwareVersion())
                                    throw new ArgumentException("The checker model does not support this firmware");

                                Byte[] uploadResponse;
                                if (new Version(7, 1, 11, 0) <= checker.FirmwareVersion)
                                {
                                    MD5 md5 = MD5.Create();
                                    md5.TransformFinalBlock(bytes, 0, pos);
                                    MemoryStream ms = new MemoryStream(pos + 16);
                                    ms.Write(md5.Hash, 0, 16);
                                    ms.Write(bytes, 0, pos);
                                    uploadResponse = talk.SendAndReceive(isFirmware ? 7 : 8, ms.ToArray());
                                }
                                else
                                {
                                    Array.Resize(ref bytes, pos);
                                    uploadResponse = talk.SendAndReceive(isFirmware ? 5 : 6, bytes);
                                }
                                // A first response byte of 1 means the flash was programmed.
                                if (uploadResponse[0] != 1)
                                    throw new ArgumentException("Flash programming failed");
                                // Returning leaves the using block, so the reader is disposed, and
                                // with it the caller's stream.
                                return;
                            }
                        default:
                            throw new ArgumentException("Unknown hex record at line " + lineNumber);
                    }
                    if (validAddress)
                    {
                        pos += tokenLength;
                    }
                    ++lineNumber;
                }
                // Running out of lines without an end record is an error, even if every line
                // before it was valid.
                throw new ArgumentException("The hex file ends without an end record");
            }
        }

        /// <summary>
        /// Searches only length bytes from offset for a zero byte and decodes the ASCII before it.
        /// It returns null if there is no zero byte.
        /// </summary>
        String ParseFirmwareIDRecord(Byte[] bytes, int offset, int length)
        {
            int endOfString = Array.IndexOf<Byte>(bytes, 0, offset, length);
            if (-1 != endOfString)
            {
                return System.Text.Encoding.ASCII.GetString(bytes, offset, endOfString - offset);
            }
            return null;
        }
    }
}
