// Stand-in for Microsoft SQL Server (TDS) running on MariaDB.
// TDS 7.4 packet layer: reading client messages, writing response tokens, decoding RPC parameters
// and encoding result values. Byte layouts follow shared/ref/tds.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One client message: packet type, status of its first packet, joined payload.</summary>
    public sealed class TdsMessage
    {
        public byte Type;
        public byte Status;
        public byte[] Data;
        public bool Reset => (Status & 0x08) != 0;
    }

    public static class TdsIo
    {
        static void ReadExact(Stream s, byte[] buf, int off, int n)
        {
            while (n > 0)
            {
                int r = s.Read(buf, off, n);
                if (r <= 0) throw new EndOfStreamException();
                off += r; n -= r;
            }
        }

        /// <summary>Reads packets until end-of-message. Attention (0x06) comes back as its own message.</summary>
        public static TdsMessage ReadMessage(Stream s)
        {
            var ms = new MemoryStream();
            var head = new byte[8];
            TdsMessage m = null;
            while (true)
            {
                ReadExact(s, head, 0, 8);
                int len = (head[2] << 8) | head[3];
                var body = new byte[Math.Max(0, len - 8)];
                ReadExact(s, body, 0, body.Length);
                if (m == null) m = new TdsMessage { Type = head[0], Status = head[1] };
                ms.Write(body, 0, body.Length);
                if ((head[1] & 0x01) != 0) break;
            }
            m.Data = ms.ToArray();
            return m;
        }

        /// <summary>Writes a whole response (type 0x04) as packets of at most packetSize bytes.</summary>
        public static void WriteMessage(Stream s, byte[] data, int packetSize, ushort spid)
        {
            int max = packetSize - 8, off = 0;
            byte id = 1;
            var buf = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - off);
                bool last = off + n >= data.Length;
                buf.WriteByte(0x04); buf.WriteByte((byte)(last ? 1 : 0));
                buf.WriteByte((byte)((n + 8) >> 8)); buf.WriteByte((byte)(n + 8));
                buf.WriteByte((byte)(spid >> 8)); buf.WriteByte((byte)spid);
                buf.WriteByte(id++); buf.WriteByte(0);
                buf.Write(data, off, n);
                off += n;
            } while (off < data.Length);
            var all = buf.ToArray();
            s.Write(all, 0, all.Length);
            s.Flush();
        }
    }

    /// <summary>Little-endian reader over a message payload.</summary>
    public sealed class TdsReader
    {
        public readonly byte[] B;
        public int Pos;
        public TdsReader(byte[] b, int pos = 0) { B = b; Pos = pos; }
        public bool Eof => Pos >= B.Length;
        public byte U8() => B[Pos++];
        public ushort U16() { var v = BitConverter.ToUInt16(B, Pos); Pos += 2; return v; }
        public int I32() { var v = BitConverter.ToInt32(B, Pos); Pos += 4; return v; }
        public uint U32() { var v = BitConverter.ToUInt32(B, Pos); Pos += 4; return v; }
        public ulong U64() { var v = BitConverter.ToUInt64(B, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(B, Pos, r, 0, n); Pos += n; return r; }
        public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(B, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarchar() => Ucs2(U8());
        public void SkipAllHeaders() { if (B.Length >= 4) { int total = BitConverter.ToInt32(B, Pos); if (total >= 4 && total <= B.Length - Pos) Pos += total; } }
    }

    /// <summary>Collects response tokens. DONE-family tokens get the MORE bit when something follows them.</summary>
    public sealed class TokenWriter
    {
        public readonly MemoryStream S = new MemoryStream();
        int lastDone = -1;
        public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 }; // Chinese_PRC_CI_AS (cp936)

        public void U8(int v) => S.WriteByte((byte)v);
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void I32(int v) => S.Write(BitConverter.GetBytes(v), 0, 4);
        public void I64(long v) => S.Write(BitConverter.GetBytes(v), 0, 8);
        public void Raw(byte[] b) => S.Write(b, 0, b.Length);
        public void Ucs2(string s) => Raw(Encoding.Unicode.GetBytes(s));
        public void BVarchar(string s) { if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); Ucs2(s); }
        public void USVarchar(string s) { U16(s.Length); Ucs2(s); }
        public bool Empty => S.Length == 0;

        void MarkMore() { if (lastDone >= 0) { var buf = S.GetBuffer(); buf[lastDone] |= 0x01; lastDone = -1; } }

        public void Done(byte token, int status, int curcmd, long rows)
        {
            MarkMore();
            U8(token); lastDone = (int)S.Length; U16(status); U16(curcmd); I64(rows);
        }

        public void EnvChange(int type, string nv, string ov)
        {
            var t = new TokenWriter();
            t.U8(type); t.BVarchar(nv); t.BVarchar(ov);
            U8(0xE3); U16((int)t.S.Length); Raw(t.S.ToArray());
        }

        public void EnvChangeBytes(int type, byte[] nv, byte[] ov)
        {
            U8(0xE3); U16(1 + 1 + nv.Length + 1 + ov.Length); U8(type);
            U8(nv.Length); Raw(nv); U8(ov.Length); Raw(ov);
        }

        public void Message(bool error, int number, int cls, string msg, int line = 1)
        {
            MarkMore();
            var t = new TokenWriter();
            // The message state is always written as 1 and the procedure name is left empty, where
            // SQL Server reports the state and procedure of the statement that raised the message.
            t.I32(number); t.U8(1); t.U8(cls); t.USVarchar(msg); t.BVarchar("EVVIBEX"); t.BVarchar(""); t.I32(line);
            U8(error ? 0xAA : 0xAB); U16((int)t.S.Length); Raw(t.S.ToArray());
        }

        public void LoginAck()
        {
            const string prog = "Microsoft SQL Server";
            U8(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4);
            // The login acknowledgement always reports TDS 7.4, whatever version the client asked
            // for in its login, while SQL Server answers with the version it has negotiated.
            U8(1); Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarchar(prog); Raw(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
        }

        public void ReturnStatus(int v) { MarkMore(); U8(0x79); I32(v); }
    }

    // ---------------- result columns ----------------

    public enum OutType { Int1, Int2, Int4, Int8, Bit, Float4, Float8, Decimal, DateTime2, Date, Time, Guid, NVarChar, NVarCharMax, VarBinaryMax }

    public sealed class OutColumn
    {
        public string Name;
        public OutType Type;
        public byte Precision, Scale;
        public int Size; // nvarchar chars

        public void WriteMeta(TokenWriter w)
        {
            // Every column is flagged as nullable whatever the source column allows, while SQL
            // Server sets that bit for each column from its definition.
            w.I32(0); w.U16(0x0009);
            switch (Type)
            {
                case OutType.Int1: w.U8(0x26); w.U8(1); break;
                case OutType.Int2: w.U8(0x26); w.U8(2); break;
                case OutType.Int4: w.U8(0x26); w.U8(4); break;
                case OutType.Int8: w.U8(0x26); w.U8(8); break;
                case OutType.Bit: w.U8(0x68); w.U8(1); break;
                case OutType.Float4: w.U8(0x6D); w.U8(4); break;
                case OutType.Float8: w.U8(0x6D); w.U8(8); break;
                // Decimal columns always declare the 17-byte maximum length, while SQL Server
                // declares 5, 9, 13 or 17 bytes according to the precision.
                case OutType.Decimal: w.U8(0x6A); w.U8(17); w.U8(Precision); w.U8(Scale); break;
                // DateTime2 and Time columns are always declared with scale 7, to match the 100 ns
                // ticks written by WriteValue, while SQL Server declares each column's own scale.
                case OutType.DateTime2: w.U8(0x2A); w.U8(7); break;
                case OutType.Date: w.U8(0x28); break;
                case OutType.Time: w.U8(0x29); w.U8(7); break;
                case OutType.Guid: w.U8(0x24); w.U8(16); break;
                // Every NVarChar column carries this one fixed collation instead of the source
                // column's collation.
                case OutType.NVarChar: w.U8(0xE7); w.U16(Size * 2); w.Raw(TokenWriter.Collation); break;
                case OutType.NVarCharMax: w.U8(0xE7); w.U16(0xFFFF); w.Raw(TokenWriter.Collation); break;
                case OutType.VarBinaryMax: w.U8(0xA5); w.U16(0xFFFF); break;
            }
            w.BVarchar(Name ?? "");
        }

        public void WriteValue(TokenWriter w, object v)
        {
            bool nul = v == null || v is DBNull;
            switch (Type)
            {
                case OutType.Int1: if (nul) w.U8(0); else { w.U8(1); w.U8(Convert.ToByte(v)); } break;
                case OutType.Int2: if (nul) w.U8(0); else { w.U8(2); w.U16(Convert.ToInt16(v)); } break;
                case OutType.Int4: if (nul) w.U8(0); else { w.U8(4); w.I32(Convert.ToInt32(v)); } break;
                case OutType.Int8: if (nul) w.U8(0); else { w.U8(8); w.I64(v is ulong u ? (long)u : Convert.ToInt64(v)); } break;
                case OutType.Bit: if (nul) w.U8(0); else { w.U8(1); w.U8(Convert.ToBoolean(v) ? 1 : 0); } break;
                case OutType.Float4: if (nul) w.U8(0); else { w.U8(4); w.Raw(BitConverter.GetBytes(Convert.ToSingle(v))); } break;
                case OutType.Float8: if (nul) w.U8(0); else { w.U8(8); w.Raw(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
                case OutType.Decimal:
                    if (nul) { w.U8(0); break; }
                    {
                        decimal d = Math.Round(Convert.ToDecimal(v), Scale, MidpointRounding.AwayFromZero);
                        var mag = BigInteger.Abs(new BigInteger(d * Pow10(Scale)));
                        var bytes = new byte[16];
                        var mb = mag.ToByteArray();
                        Array.Copy(mb, bytes, Math.Min(16, mb.Length));
                        w.U8(17); w.U8(d < 0 ? 0 : 1); w.Raw(bytes);
                    }
                    break;
                case OutType.DateTime2:
                    if (nul) { w.U8(0); break; }
                    {
                        var dt = (DateTime)v;
                        long units = dt.TimeOfDay.Ticks; // 100ns = scale 7
                        w.U8(8); for (int i = 0; i < 5; i++) w.U8((int)(units >> (8 * i)));
                        int days = (int)(dt.Date - DateTime.MinValue).TotalDays;
                        w.U8(days); w.U8(days >> 8); w.U8(days >> 16);
                    }
                    break;
                case OutType.Date:
                    if (nul) { w.U8(0); break; }
                    { int days = (int)(((DateTime)v).Date - DateTime.MinValue).TotalDays; w.U8(3); w.U8(days); w.U8(days >> 8); w.U8(days >> 16); }
                    break;
                case OutType.Time:
                    if (nul) { w.U8(0); break; }
                    {
                        long t = ((TimeSpan)v).Ticks; if (t < 0) t = 0; if (t >= TimeSpan.TicksPerDay) t = TimeSpan.TicksPerDay - 1;
                        w.U8(5); for (int i = 0; i < 5; i++) w.U8((int)(t >> (8 * i)));
                    }
                    break;
                case OutType.Guid:
                    if (nul) w.U8(0); else { w.U8(16); w.Raw(((Guid)v).ToByteArray()); }
                    break;
                case OutType.NVarChar:
                    if (nul) w.U16(0xFFFF); else { var b = Encoding.Unicode.GetBytes(Str(v)); w.U16(b.Length); w.Raw(b); }
                    break;
                case OutType.NVarCharMax:
                case OutType.VarBinaryMax:
                    if (nul) { w.I64(-1); break; }
                    {
                        var b = Type == OutType.VarBinaryMax ? (byte[])v : Encoding.Unicode.GetBytes(Str(v));
                        w.I64(b.Length);
                        for (int off = 0; off < b.Length; off += 8000)
                        {
                            int n = Math.Min(8000, b.Length - off);
                            w.I32(n); w.S.Write(b, off, n);
                        }
                        w.I32(0);
                    }
                    break;
            }
        }

        public static string Str(object v) => v is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        static decimal Pow10(int n) { decimal r = 1; for (int i = 0; i < n; i++) r *= 10; return r; }
    }

    // ---------------- RPC parameters ----------------

    public sealed class RpcParam
    {
        public string Name;
        public byte Status;
        public byte[] TypeInfo;   // raw TYPE_INFO, echoed back for output parameters
        public byte[] RawValue;   // raw value bytes as sent
        public object Value;      // decoded: null, string, long, bool, double, decimal-string (SqlDecimal text), DateTime, Guid, byte[], TimeSpan
        public bool IsDecimalText; // Value is an exact decimal written as text
    }

    public static class RpcReader
    {
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public static RpcParam ReadParam(TdsReader r)
        {
            var p = new RpcParam { Name = r.BVarchar(), Status = r.U8() };
            int tiStart = r.Pos;
            byte t = r.U8();
            byte scale = 0, prec = 0;
            byte[] coll = null;
            int lenKind; // 0 fixed, 1 byte-len, 2 ushort-len, 4 int-len, 8 plp
            int fixedLen = 0;
            switch (t)
            {
                case 0x1F: lenKind = 0; fixedLen = 0; break;
                case 0x30: lenKind = 0; fixedLen = 1; break;
                case 0x32: lenKind = 0; fixedLen = 1; break;
                case 0x34: lenKind = 0; fixedLen = 2; break;
                case 0x38: case 0x3A: case 0x3B: case 0x7A: lenKind = 0; fixedLen = 4; break;
                case 0x3C: case 0x3D: case 0x3E: case 0x7F: lenKind = 0; fixedLen = 8; break;
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: r.U8(); lenKind = 1; break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F: r.U8(); prec = r.U8(); scale = r.U8(); lenKind = 1; break;
                case 0x28: lenKind = 1; break;
                case 0x29: case 0x2A: case 0x2B: scale = r.U8(); lenKind = 1; break;
                case 0xA5: case 0xAD: lenKind = r.U16() == 0xFFFF ? 8 : 2; break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    lenKind = r.U16() == 0xFFFF ? 8 : 2; coll = r.Bytes(5); break;
                case 0x63: case 0x23: r.U32(); coll = r.Bytes(5); lenKind = 4; break;
                case 0x22: r.U32(); lenKind = 4; break;
                // Types outside this switch, such as xml, sql_variant or table-valued parameters,
                // are rejected here, though SQL Server accepts them as RPC parameters.
                default: throw new NotSupportedException("parameter type 0x" + t.ToString("X2") + " is not supported by the stand-in");
            }
            p.TypeInfo = new byte[r.Pos - tiStart];
            Array.Copy(r.B, tiStart, p.TypeInfo, 0, p.TypeInfo.Length);

            int valStart = r.Pos;
            byte[] data;
            if (lenKind == 0) data = t == 0x1F ? null : r.Bytes(fixedLen);
            else if (lenKind == 1) { int n = r.U8(); data = n == 0 ? null : r.Bytes(n); }
            else if (lenKind == 2) { int n = r.U16(); data = n == 0xFFFF ? null : r.Bytes(n); }
            else if (lenKind == 4) { uint n = r.U32(); data = n == 0xFFFFFFFF ? null : r.Bytes((int)n); }
            else
            {
                ulong total = r.U64();
                if (total == ulong.MaxValue) data = null;
                else
                {
                    var ms = new MemoryStream();
                    while (true) { int n = r.I32(); if (n == 0) break; ms.Write(r.B, r.Pos, n); r.Pos += n; }
                    data = ms.ToArray();
                }
            }
            p.RawValue = new byte[r.Pos - valStart];
            Array.Copy(r.B, valStart, p.RawValue, 0, p.RawValue.Length);
            if (data == null) { p.Value = null; return p; }

            switch (t)
            {
                case 0x30: p.Value = (long)data[0]; break;
                case 0x34: p.Value = (long)BitConverter.ToInt16(data, 0); break;
                case 0x38: p.Value = (long)BitConverter.ToInt32(data, 0); break;
                case 0x7F: p.Value = BitConverter.ToInt64(data, 0); break;
                case 0x26:
                    p.Value = data.Length == 1 ? data[0] : data.Length == 2 ? BitConverter.ToInt16(data, 0) : data.Length == 4 ? BitConverter.ToInt32(data, 0) : BitConverter.ToInt64(data, 0);
                    p.Value = Convert.ToInt64(p.Value); break;
                case 0x32: case 0x68: p.Value = data[0] != 0; break;
                case 0x3B: p.Value = (double)BitConverter.ToSingle(data, 0); break;
                case 0x3E: p.Value = BitConverter.ToDouble(data, 0); break;
                case 0x6D: p.Value = data.Length == 4 ? BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0); p.Value = Convert.ToDouble(p.Value); break;
                case 0x3C: case 0x7A: case 0x6E:
                    {
                        long m = data.Length == 4 ? BitConverter.ToInt32(data, 0) : ((long)BitConverter.ToInt32(data, 0) << 32) | BitConverter.ToUInt32(data, 4);
                        p.Value = m / 10000m; break;
                    }
                case 0x3D: case 0x3A: case 0x6F:
                    if (data.Length == 4) p.Value = Base1900.AddDays(BitConverter.ToUInt16(data, 0)).AddMinutes(BitConverter.ToUInt16(data, 2));
                    else p.Value = Base1900.AddDays(BitConverter.ToInt32(data, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(data, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                    break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F:
                    {
                        var mag = new byte[data.Length]; Array.Copy(data, 1, mag, 0, data.Length - 1);
                        string digits = new BigInteger(mag).ToString().PadLeft(scale + 1, '0');
                        string s = scale > 0 ? digits.Substring(0, digits.Length - scale) + "." + digits.Substring(digits.Length - scale) : digits;
                        p.Value = (data[0] == 0 ? "-" : "") + s; p.IsDecimalText = true; break;
                    }
                case 0x28: p.Value = DateFrom(data, 0); break;
                case 0x29: p.Value = TimeFrom(data, data.Length, scale); break;
                case 0x2A: p.Value = DateFrom(data, data.Length - 3) + TimeFrom(data, data.Length - 3, scale); break;
                case 0x2B:
                    {
                        var utc = DateFrom(data, data.Length - 5) + TimeFrom(data, data.Length - 5, scale);
                        p.Value = utc.AddMinutes(BitConverter.ToInt16(data, data.Length - 2)); break;
                    }
                case 0x24: p.Value = new Guid(data); break;
                case 0xA5: case 0xAD: case 0x22: p.Value = data; break;
                case 0xE7: case 0xEF: case 0x63: p.Value = Encoding.Unicode.GetString(data); break;
                case 0xA7: case 0xAF: case 0x23: p.Value = CodePage(coll).GetString(data); break;
            }
            return p;
        }

        static DateTime DateFrom(byte[] d, int off) => DateTime.MinValue.AddDays(d[off] | (d[off + 1] << 8) | (d[off + 2] << 16));

        static TimeSpan TimeFrom(byte[] d, int len, int scale)
        {
            long v = 0;
            for (int i = len - 1; i >= 0; i--) v = (v << 8) | d[i];
            for (int i = scale; i < 7; i++) v *= 10;
            return new TimeSpan(v);
        }

        public static Encoding CodePage(byte[] coll)
        {
            if (coll == null) return Encoding.UTF8;
            uint info = BitConverter.ToUInt32(coll, 0);
            if ((info & (1u << 26)) != 0) return Encoding.UTF8;
            int lcid = (int)(info & 0xFFFFF);
            // Only five locale IDs get their own code page here, and every other non-UTF-8
            // collation is read as code page 1252, while SQL Server uses each collation's own code
            // page.
            int cp = lcid == 0x0804 ? 936 : lcid == 0x0404 ? 950 : lcid == 0x0411 ? 932 : lcid == 0x0412 ? 949 : 1252;
            try { return Encoding.GetEncoding(cp); } catch { return Encoding.UTF8; }
        }
    }
}
