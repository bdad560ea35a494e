// A stand-in for SQL Server, for machines where it can't run. It listens on 127.0.0.1, answers
// System.Data.SqlClient in SQL Server's wire protocol (TDS 7.4: pre-login without encryption, login,
// SQL batches, sp_executesql calls, result sets, rows-affected counts, errors) and runs every
// statement on one in-memory SQLite database made from a T-SQL schema script at start. It bridges only
// what T-SQL and SQLite differ in here: getdate(), + joining strings, and case-insensitive comparison
// of uniqueidentifier and text columns.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public sealed class TdsServer : IDisposable
{
    // Chinese_PRC_CI_AS: LCID 0x0804, case-, kana- and width-insensitive; varchar is code page 936.
    static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    static readonly Encoding Ansi = CodePagesEncodingProvider.Instance.GetEncoding(936)!;
    static readonly DateTime BaseDate = new(1900, 1, 1);
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;

    readonly SqliteConnection db = new("Data Source=:memory:");
    readonly TcpListener listener;

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    /// <summary>Creates the database from the schema script and listens on 127.0.0.1:port (0: any free port).</summary>
    public TdsServer(string schemaSql, int port = 0)
    {
        db.Open();
        db.CreateFunction("getdate", () => Text(DateTime.Now));
        using (var create = db.CreateCommand())
        {
            create.CommandText = Regex.Replace(schemaSql, @"\b(uniqueidentifier|n?varchar\s*\(\s*\w+\s*\))", "$1 collate nocase", RegexOptions.IgnoreCase);
            create.ExecuteNonQuery();
        }
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Accept);
    }

    public void Dispose()
    {
        listener.Stop();
        lock (db) db.Dispose();
    }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            try
            {
                while (true)
                {
                    var (type, body) = Receive(stream);
                    byte[]? reply = type switch
                    {
                        0x12 => new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 }, // version 16, encryption not supported
                        0x10 => Login(),
                        0x01 => Execute(Encoding.Unicode.GetString(body[BitConverter.ToInt32(body)..]), new(), false), // SQL batch: ALL_HEADERS, then the text
                        0x03 => Rpc(body),
                        _ => null, // attention and the like: nothing to answer
                    };
                    if (reply != null)
                        Send(stream, reply);
                }
            }
            catch (IOException) { }
        }
    }

    // A message is one or more packets: an 8-byte header (type, status with 0x01 on the last, big-endian length) and data.
    static (byte, byte[]) Receive(Stream stream)
    {
        var header = new byte[8];
        var body = new MemoryStream();
        do
        {
            stream.ReadExactly(header);
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(data);
            body.Write(data);
        } while ((header[1] & 1) == 0);
        return (header[0], body.ToArray());
    }

    static void Send(Stream stream, byte[] data)
    {
        int offset = 0;
        byte id = 1;
        do
        {
            int length = Math.Min(4088, data.Length - offset);
            bool last = offset + length == data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 });
            stream.Write(data, offset, length);
            offset += length;
        } while (offset < data.Length);
    }

    static byte[] Login()
    {
        var w = new BinaryWriter(new MemoryStream());
        var database = Encoding.Unicode.GetBytes("master");
        w.Write((byte)0xE3); // ENVCHANGE: database
        w.Write((ushort)(3 + database.Length));
        w.Write((byte)1);
        w.Write((byte)(database.Length / 2));
        w.Write(database);
        w.Write((byte)0);
        w.Write((byte)0xE3); // ENVCHANGE: SQL collation
        w.Write((ushort)(3 + Collation.Length));
        w.Write((byte)7);
        w.Write((byte)Collation.Length);
        w.Write(Collation);
        w.Write((byte)0);
        var name = Encoding.Unicode.GetBytes("SQL Server stand-in");
        w.Write((byte)0xAD); // LOGINACK: T-SQL, TDS 7.4, program name and version
        w.Write((ushort)(10 + name.Length));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0, 0, 4 });
        w.Write((byte)(name.Length / 2));
        w.Write(name);
        w.Write(new byte[] { 16, 0, 0, 0 });
        Done(w, 0xFD, 0, 0);
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    // An RPC call to sp_executesql: the statement, its parameter declarations, then the named values.
    byte[] Rpc(byte[] body)
    {
        var r = new BinaryReader(new MemoryStream(body));
        r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
        if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10)
            return Error("only sp_executesql is served", true);
        r.ReadUInt16(); // option flags
        string sql = "";
        var parameters = new List<SqliteParameter>();
        for (int index = 0; r.BaseStream.Position < body.Length; index++)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte(); // status flags
            object? value;
            try { value = ReadValue(r); }
            catch (NotSupportedException e) { return Error(e.Message, true); }
            if (index == 0)
                sql = (string)value!;
            else if (index > 1)
                parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
        }
        return Execute(sql, parameters, true);
    }

    static object? ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x24: case 0x26: case 0x6F: // GUIDN, INTN, DATETIMN: a maximum length, then a length (0: null) and the bytes
                r.ReadByte();
                var b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0)
                    return null;
                if (type == 0x24)
                    return new Guid(b).ToString();
                if (type == 0x6F)
                    return Text(BaseDate.AddDays(BitConverter.ToInt32(b)).AddTicks(BitConverter.ToUInt32(b, 4) * TimeSpan.TicksPerSecond / 300));
                return b.Length == 8 ? BitConverter.ToInt64(b) : BitConverter.ToInt32(b);
            case 0xE7: case 0xA7: // NVARCHAR, VARCHAR: a maximum length and a collation, then a length (0xFFFF: null) and the bytes
                r.ReadBytes(7);
                int length = r.ReadUInt16();
                return length == 0xFFFF ? null : (type == 0xE7 ? Encoding.Unicode : Ansi).GetString(r.ReadBytes(length));
            default:
                throw new NotSupportedException($"parameter type 0x{type:X2} is not served");
        }
    }

    // Runs the SQL on SQLite; each result set, or else the rows changed, ends with a counted DONE
    // (DONEINPROC in an RPC), and a final DONE (DONEPROC) closes the answer. A failure becomes an ERROR token.
    byte[] Execute(string sql, List<SqliteParameter> parameters, bool rpc)
    {
        var w = new BinaryWriter(new MemoryStream());
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            lock (db)
            {
                using var command = db.CreateCommand();
                // T-SQL's + beside a string literal joins strings, which SQLite spells ||.
                command.CommandText = Regex.Replace(sql, @"('(?:[^']|'')*')(\s*\+)?|\+(?=\s*')",
                    m => m.Groups[1].Success ? m.Groups[1].Value + (m.Groups[2].Success ? " ||" : "") : "||");
                command.Parameters.AddRange(parameters);
                int before = SQLitePCL.raw.sqlite3_total_changes(db.Handle);
                bool results = false;
                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0)
                        continue;
                    Done(w, done, DoneMore | DoneCount, WriteResult(w, reader));
                    results = true;
                } while (reader.NextResult());
                if (!results)
                    Done(w, done, DoneMore | DoneCount, SQLitePCL.raw.sqlite3_total_changes(db.Handle) - before);
            }
            Done(w, (byte)(rpc ? 0xFE : 0xFD), 0, 0);
        }
        catch (Exception e)
        {
            return Error(e.Message, rpc);
        }
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    // An ERROR token (number, state, class 16, message, server, procedure, line), then the final DONE flagged as an error.
    static byte[] Error(string text, bool rpc)
    {
        var w = new BinaryWriter(new MemoryStream());
        var message = Encoding.Unicode.GetBytes(text);
        w.Write((byte)0xAA);
        w.Write((ushort)(14 + message.Length));
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)(message.Length / 2));
        w.Write(message);
        w.Write((ushort)0);
        w.Write(1);
        Done(w, (byte)(rpc ? 0xFE : 0xFD), DoneError, 0);
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    // COLMETADATA and the ROW tokens. A column's type follows its declared type, or else its first value.
    static int WriteResult(BinaryWriter w, SqliteDataReader reader)
    {
        var rows = new List<object[]>();
        string[]? kinds = null;
        while (reader.Read())
        {
            kinds ??= Kinds(reader);
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        kinds ??= Kinds(reader);
        w.Write((byte)0x81);
        w.Write((ushort)kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            w.Write(0); // user type
            w.Write((ushort)1); // nullable
            switch (kinds[i])
            {
                case "uniqueidentifier": w.Write(new byte[] { 0x24, 16 }); break;
                case "int": w.Write(new byte[] { 0x26, 4 }); break;
                case "datetime": w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write(kinds[i] == "varchar" ? (byte)0xA7 : (byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
            }
            var name = Encoding.Unicode.GetBytes(reader.GetName(i));
            w.Write((byte)(name.Length / 2));
            w.Write(name);
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++)
            {
                bool fixedLength = kinds[i] is "uniqueidentifier" or "int" or "datetime";
                if (row[i] is DBNull)
                    w.Write(fixedLength ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                else if (kinds[i] == "uniqueidentifier")
                {
                    w.Write((byte)16);
                    w.Write(Guid.Parse((string)row[i]).ToByteArray());
                }
                else if (kinds[i] == "int")
                {
                    w.Write((byte)4);
                    w.Write(Convert.ToInt32(row[i]));
                }
                else if (kinds[i] == "datetime")
                {
                    var time = DateTime.Parse((string)row[i], CultureInfo.InvariantCulture);
                    w.Write((byte)8);
                    w.Write((time.Date - BaseDate).Days);
                    w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                }
                else
                {
                    var bytes = (kinds[i] == "varchar" ? Ansi : Encoding.Unicode).GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture)!);
                    w.Write((ushort)bytes.Length);
                    w.Write(bytes);
                }
            }
        }
        return rows.Count;
    }

    // The declared type without its size; an expression has none, so SQLite names its value's type.
    static string[] Kinds(SqliteDataReader reader) =>
        Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i).ToLowerInvariant() switch
        {
            "integer" => "int",
            var declared => declared,
        }).ToArray();

    static void Done(BinaryWriter w, byte token, ushort status, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0); // current command
        w.Write(count);
    }

    static string Text(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
}
