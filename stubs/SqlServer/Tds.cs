// Stand-in for Microsoft SQL Server, the server of the Capture core database. It listens on 127.0.0.1
// and answers the part of TDS 7.4 that System.Data.SqlClient uses: prelogin without encryption, login,
// SQL batches, RPC calls (stored procedures and sp_executesql, table-valued parameters included),
// result sets, row counts and errors. Engine.cs keeps the data in a SQLite file and runs the
// product's T-SQL script on it.
// Usage: SqlServer <port> <data file> <script.sql>...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <data file> <script.sql>...");
                return 2;
            }

            var engine = new Engine(args[1], args.Skip(2));
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => new TdsSession(client, engine).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers them.</summary>
    public class TdsSession : IOutput
    {
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Engine engine;
        int packetSize = 4096;
        MemoryStream buffer;
        BinaryWriter w;
        bool inProc;

        public TdsSession(TcpClient client, Engine engine)
        {
            this.client = client;
            this.engine = engine;
            stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    buffer = new MemoryStream();
                    w = new BinaryWriter(buffer, Encoding.Unicode);
                    Handle(type, message);
                    Send(0x04, buffer.ToArray());
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            finally { client.Close(); }
        }

        byte[] ReadMessage(out byte type)
        {
            var body = new MemoryStream();
            type = 0;
            while (true)
            {
                var header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                var part = ReadExactly((header[2] << 8 | header[3]) - 8);
                if (part == null) return null;
                body.Write(part, 0, part.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return data;
        }

        void Send(byte type, byte[] data)
        {
            int offset = 0, id = 1, room = packetSize - 8;
            do
            {
                int length = Math.Min(room, data.Length - offset);
                bool last = offset + length >= data.Length;
                var packet = new byte[length + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = (byte)id++;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < data.Length);
        }

        void Handle(byte type, byte[] message)
        {
            switch (type)
            {
                case 0x12: // PRELOGIN: version, no encryption, no instance check, no MARS
                    w.Write(new byte[] { 0x00, 0x00, 0x15, 0x00, 0x06, 0x01, 0x00, 0x1B, 0x00, 0x01, 0x02, 0x00, 0x1C, 0x00, 0x01,
                        0x04, 0x00, 0x1D, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 });
                    break;
                case 0x10: // LOGIN7
                    // Login ignores the user name, password and other fields of the LOGIN7 record
                    // and always answers with a login acknowledgement for whatever database name
                    // the client sent. SQL Server instead checks the credentials and that the
                    // database exists, and it rejects a failed login with an error.
                    packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(message, 8)));
                    var database = LoginString(message, 68);
                    Token(0xAD, t =>
                    {
                        t.Write((byte)1);
                        t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                        BVarChar(t, "Microsoft SQL Server");
                        t.Write(new byte[] { 15, 0, 7, 0xD0 });
                    });
                    EnvChange(1, database, "master");
                    EnvChange(4, packetSize.ToString(), "4096");
                    Token(0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
                    DoneToken(Done, 0, 0, 0);
                    break;
                case 0x01: // SQL batch
                    var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                    reader.ReadBytes(reader.ReadInt32() - 4);
                    var text = Encoding.Unicode.GetString(reader.ReadBytes(message.Length - (int)reader.BaseStream.Position));
                    Execute(false, () => engine.ExecuteBatch(text, new List<Parameter>(), this));
                    break;
                case 0x03: // RPC
                    Rpc(message);
                    break;
                // An attention gets only a DONE with the attention flag. Each request has already
                // run to completion before the next message is read, so nothing is cancelled. SQL
                // Server instead stops the request that is still running.
                case 0x06: // attention
                    DoneToken(Done, 0x20, 0, 0);
                    break;
                default:
                    DoneToken(Done, 0, 0, 0);
                    break;
            }
        }

        static string LoginString(byte[] message, int at)
        {
            int offset = BitConverter.ToUInt16(message, at), length = BitConverter.ToUInt16(message, at + 2);
            return Encoding.Unicode.GetString(message, offset, length * 2);
        }

        void Rpc(byte[] message)
        {
            var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            r.ReadBytes(r.ReadInt32() - 4);
            int nameLength = r.ReadUInt16();
            // Of the procedure ids a client may send in place of a name, only 10 (sp_executesql)
            // is recognised here. Any other id becomes "?" and goes to the engine under that name,
            // whereas SQL Server runs each of its well-known procedure ids, such as sp_prepare or
            // sp_execute.
            string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            var parameters = new List<Parameter>();
            while (r.BaseStream.Position < message.Length)
            {
                var parameter = new Parameter { Name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2)) };
                parameter.IsDefault = (r.ReadByte() & 0x02) != 0;
                var info = ReadTypeInfo(r);
                parameter.Value = ReadValue(r, info);
                parameters.Add(parameter);
            }

            if (string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                Execute(true, () => engine.ExecuteBatch((string)parameters[0].Value, parameters.Skip(2).ToList(), this));
            else
                Execute(true, () => engine.ExecuteProcedure(name, parameters, this));
        }

        void Execute(bool procedure, Action action)
        {
            inProc = procedure;
            ushort status = 0;
            try
            {
                action();
            }
            catch (SqlFault fault)
            {
                // The error token always carries state 1, server name SqlServer and line number 1.
                // SQL Server reports the actual state, its own server name and the line where the
                // error was raised.
                Token(0xAA, t =>
                {
                    t.Write(fault.Number);
                    t.Write((byte)1);
                    t.Write(fault.Class);
                    UsVarChar(t, fault.Message);
                    BVarChar(t, "SqlServer");
                    BVarChar(t, fault.Procedure ?? "");
                    t.Write(1);
                });
                status = DoneError;
            }

            if (procedure)
            {
                // The return status sent after every RPC, sp_executesql included, is always 0
                // here. SQL Server sends the value the procedure actually returned.
                w.Write((byte)0x79);
                w.Write(0);
            }
            DoneToken(procedure ? DoneProc : Done, status, 0, 0);
        }

        #region IOutput

        public void Rows(ResultSet set)
        {
            w.Write((byte)0x81);
            w.Write((ushort)set.Names.Length);
            for (int i = 0; i < set.Names.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0009);
                WriteTypeInfo(set.Types[i]);
                BVarChar(w, set.Names[i]);
            }
            foreach (var row in set.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++) WriteValue(set.Types[i], row[i]);
            }
            DoneToken(inProc ? DoneInProc : Done, DoneMore | DoneCount, 0xC1, set.Rows.Count);
        }

        public void Count(string command, int rows)
        {
            ushort code = command == "INSERT" ? (ushort)0xC3 : command == "DELETE" ? (ushort)0xC4 : (ushort)0xC5;
            DoneToken(inProc ? DoneInProc : Done, DoneMore | DoneCount, code, rows);
        }

        #endregion

        #region Tokens

        void Token(byte token, Action<BinaryWriter> body)
        {
            var data = new MemoryStream();
            body(new BinaryWriter(data, Encoding.Unicode));
            w.Write(token);
            w.Write((ushort)data.Length);
            w.Write(data.ToArray());
        }

        void EnvChange(byte type, string value, string old)
        {
            Token(0xE3, t => { t.Write(type); BVarChar(t, value); BVarChar(t, old); });
        }

        void DoneToken(byte token, ushort status, ushort command, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(rows);
        }

        static void BVarChar(BinaryWriter t, string text)
        {
            t.Write((byte)text.Length);
            t.Write(Encoding.Unicode.GetBytes(text));
        }

        static void UsVarChar(BinaryWriter t, string text)
        {
            t.Write((ushort)text.Length);
            t.Write(Encoding.Unicode.GetBytes(text));
        }

        #endregion

        #region Result values

        void WriteTypeInfo(SqlType type)
        {
            switch (type)
            {
                case SqlType.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case SqlType.TinyInt: w.Write(new byte[] { 0x26, 1 }); break;
                case SqlType.SmallInt: w.Write(new byte[] { 0x26, 2 }); break;
                case SqlType.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case SqlType.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                case SqlType.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                case SqlType.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                case SqlType.Guid: w.Write(new byte[] { 0x24, 16 }); break;
                case SqlType.VarBinary: w.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); break;
            }
        }

        void WriteValue(SqlType type, object value)
        {
            if (type == SqlType.NVarChar || type == SqlType.VarBinary)
            {
                if (value == null)
                {
                    w.Write(ulong.MaxValue);
                    return;
                }
                var data = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value));
                w.Write((ulong)data.Length);
                if (data.Length > 0)
                {
                    w.Write(data.Length);
                    w.Write(data);
                }
                w.Write(0);
                return;
            }

            if (value == null)
            {
                w.Write((byte)0);
                return;
            }

            switch (type)
            {
                case SqlType.Bit: w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(value) ? 1 : 0)); break;
                case SqlType.TinyInt: w.Write((byte)1); w.Write(Convert.ToByte(value)); break;
                case SqlType.SmallInt: w.Write((byte)2); w.Write(Convert.ToInt16(value)); break;
                case SqlType.Int: w.Write((byte)4); w.Write(Convert.ToInt32(value)); break;
                case SqlType.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(value)); break;
                case SqlType.Float: w.Write((byte)8); w.Write(Convert.ToDouble(value)); break;
                case SqlType.Guid: w.Write((byte)16); w.Write(((Guid)value).ToByteArray()); break;
                case SqlType.DateTime:
                    var time = (DateTime)value;
                    w.Write((byte)8);
                    w.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                    w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
            }
        }

        #endregion

        #region Parameter values

        class TypeInfo
        {
            public byte Token;
            public int Length;
            public byte Scale;
            public List<TypeInfo> Columns;
        }

        static TypeInfo ReadTypeInfo(BinaryReader r)
        {
            var info = new TypeInfo { Token = r.ReadByte() };
            switch (info.Token)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E: // INTN BITN FLTN DATETIMN GUID MONEYN
                    info.Length = r.ReadByte();
                    break;
                case 0x6A: case 0x6C: // DECIMALN NUMERICN
                    info.Length = r.ReadByte();
                    r.ReadByte();
                    info.Scale = r.ReadByte();
                    break;
                case 0x29: case 0x2A: case 0x2B: // TIMEN DATETIME2N DATETIMEOFFSETN
                    info.Scale = r.ReadByte();
                    break;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR NCHAR VARCHAR CHAR
                    info.Length = r.ReadUInt16();
                    r.ReadBytes(5);
                    break;
                case 0xA5: case 0xAD: // VARBINARY BINARY
                    info.Length = r.ReadUInt16();
                    break;
                case 0x63: case 0x23: // NTEXT TEXT
                    info.Length = r.ReadInt32();
                    r.ReadBytes(5);
                    break;
                case 0x22: // IMAGE
                    info.Length = r.ReadInt32();
                    break;
                case 0xF3: // table-valued
                    for (int i = 0; i < 3; i++) r.ReadBytes(r.ReadByte() * 2);
                    info.Columns = new List<TypeInfo>();
                    int count = r.ReadUInt16();
                    for (int i = 0; count != 0xFFFF && i < count; i++)
                    {
                        r.ReadBytes(6);
                        info.Columns.Add(ReadTypeInfo(r));
                        r.ReadBytes(r.ReadByte() * 2);
                    }
                    for (byte token; (token = r.ReadByte()) != 0;)
                    {
                        int n = r.ReadUInt16();
                        r.ReadBytes(n * (token == 0x10 ? 3 : 2));
                    }
                    break;
            }
            return info;
        }

        static object ReadValue(BinaryReader r, TypeInfo info)
        {
            switch (info.Token)
            {
                case 0x30: return r.ReadByte();
                case 0x32: return r.ReadByte() != 0;
                case 0x34: return r.ReadInt16();
                case 0x38: return r.ReadInt32();
                case 0x7F: return r.ReadInt64();
                case 0x3E: return r.ReadDouble();
                case 0x3B: return (double)r.ReadSingle();
                case 0x3D: return ReadDateTime(r, 8);
                case 0x1F: return null;
                case 0xF3:
                    var rows = new List<object[]>();
                    while (r.ReadByte() == 0x01) rows.Add(info.Columns.Select(c => ReadValue(r, c)).ToArray());
                    return rows;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    byte[] data;
                    if (info.Length == 0xFFFF)
                        data = ReadPlp(r);
                    else
                    {
                        int length = r.ReadUInt16();
                        data = length == 0xFFFF ? null : r.ReadBytes(length);
                    }
                    return Decode(info.Token, data);
                case 0x63: case 0x23: case 0x22:
                    int size = r.ReadInt32();
                    return Decode(info.Token, size < 0 ? null : r.ReadBytes(size));
            }

            int n = r.ReadByte();
            if (n == 0) return null;
            switch (info.Token)
            {
                case 0x26: return n == 1 ? r.ReadByte() : n == 2 ? r.ReadInt16() : n == 4 ? r.ReadInt32() : (object)r.ReadInt64();
                case 0x68: return r.ReadByte() != 0;
                case 0x6D: return n == 4 ? r.ReadSingle() : r.ReadDouble();
                case 0x6F: return ReadDateTime(r, n);
                case 0x24: return new Guid(r.ReadBytes(16));
                case 0x6A: case 0x6C:
                    bool positive = r.ReadByte() == 1;
                    var bytes = r.ReadBytes(n - 1);
                    decimal magnitude = 0;
                    for (int i = bytes.Length - 1; i >= 0; i--) magnitude = magnitude * 256 + bytes[i];
                    for (int i = 0; i < info.Scale; i++) magnitude /= 10;
                    return positive ? magnitude : -magnitude;
                case 0x28: case 0x2A: case 0x2B:
                    var raw = r.ReadBytes(n);
                    int timeLength = info.Token == 0x28 ? 0 : n - 3 - (info.Token == 0x2B ? 2 : 0);
                    long units = 0;
                    for (int i = timeLength - 1; i >= 0; i--) units = units * 256 + raw[i];
                    int days = raw[timeLength] | raw[timeLength + 1] << 8 | raw[timeLength + 2] << 16;
                    return new DateTime(1, 1, 1).AddDays(days).AddTicks(units * (long)Math.Pow(10, 7 - info.Scale));
                default:
                    r.ReadBytes(n);
                    return null;
            }
        }

        static DateTime ReadDateTime(BinaryReader r, int length)
        {
            if (length == 4) return new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
            return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddTicks((long)Math.Round(r.ReadUInt32() * (double)TimeSpan.TicksPerSecond / 300));
        }

        static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var data = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) != 0;) data.Write(r.ReadBytes(chunk), 0, chunk);
            return data.ToArray();
        }

        static object Decode(byte token, byte[] data)
        {
            if (data == null) return null;
            switch (token)
            {
                case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(data);
                case 0xA7: case 0xAF: case 0x23: return Encoding.GetEncoding(28591).GetString(data);
                default: return data;
            }
        }

        #endregion
    }
}
