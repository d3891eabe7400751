// A stand-in for SQL Server, which can't be had on this machine.
// Written for this site's tests and `make run`; it is not part of the site.
//
// It listens on 127.0.0.1 and speaks the part of TDS 7.x (MS-TDS) that Mono's
// System.Data.SqlClient uses: PRELOGIN (no encryption), LOGIN7, SQL batches,
// RPC calls of sp_executesql, result sets, row counts and errors. Every
// statement is turned from the T-SQL this site writes into SQLite's and run
// on one SQLite database file (Mono.Data.Sqlite), one request at a time.
//
// Build: mcs -r:Mono.Data.Sqlite -r:System.Data stubs/sqlserver/sqlserver.cs -out:stubs/sqlserver/bin/sqlserver.exe
// Run:   mono stubs/sqlserver/bin/sqlserver.exe <database-file> <schema.sql> [port]
//        (port 1433 by default; the database is created from the schema if missing)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

static class SqlServerStandIn
{
    static SqliteConnection db;

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: mono sqlserver.exe <database-file> <schema.sql> [port]");
            return 2;
        }
        int port = args.Length > 2 ? int.Parse(args[2]) : 1433;
        bool fresh = !File.Exists(args[0]);
        db = new SqliteConnection("Data Source=" + args[0] + ";Version=3;");
        db.Open();
        // No fsync after each write: a stand-in's data need not survive a power cut, and it is 50x faster.
        using (var pragma = new SqliteCommand("PRAGMA synchronous=OFF", db)) pragma.ExecuteNonQuery();
        if (fresh)
        {
            try { CreateFromSchema(File.ReadAllText(args[1])); }
            catch (Exception e)
            {
                db.Close();
                File.Delete(args[0]);
                Console.Error.WriteLine("schema failed: " + e.Message);
                return 1;
            }
        }
        // Listens on the loopback address only, so unlike SQL Server no other machine can connect.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", database " + args[0] + (fresh ? " (new)" : ""));
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            var t = new Thread(() => new Session(client).Run());
            t.IsBackground = true;
            t.Start();
        }
    }

    static void CreateFromSchema(string schema)
    {
        schema = Regex.Replace(schema, @"^\s*GO\s*$", ";", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        using (var tx = db.BeginTransaction())
        {
            foreach (string stmt in TSql.Statements(schema))
            {
                if (TSql.Verb(stmt) == "set") continue;
                using (var cmd = new SqliteCommand(stmt, db, tx)) cmd.ExecuteNonQuery();
            }
            tx.Commit();
        }
    }

    // Runs the statements of one request and writes their results as TDS tokens.
    // rpc: inside sp_executesql (DONEINPROC/DONEPROC instead of DONE).
    public static void Execute(string tsql, Dictionary<string, object> prms, Tokens o, bool rpc)
    {
        List<string> stmts = TSql.Statements(tsql);
        // One lock around the shared SQLite connection runs every request from every session in
        // turn, where SQL Server runs the requests of different sessions side by side.
        lock (db)
        {
            try
            {
                for (int n = 0; n < stmts.Count; n++)
                {
                    bool last = n == stmts.Count - 1 && !rpc;
                    byte token = rpc ? Tokens.DONEINPROC : Tokens.DONE;
                    ushort more = (ushort)(last ? 0 : Tokens.DONE_MORE);
                    string verb = TSql.Verb(stmts[n]);
                    // SET statements are answered with DONE but have no effect, whereas SQL Server
                    // applies them to the session.
                    if (verb == "set") { o.Done(token, more, 0, 0); continue; }
                    using (var cmd = new SqliteCommand(stmts[n], db))
                    {
                        foreach (var p in prms)
                            if (Regex.IsMatch(stmts[n], Regex.Escape(p.Key) + @"(?![\w@#$])"))
                                cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                        if (verb == "select" || verb == "with" || verb == "pragma")
                        {
                            int rows;
                            using (var r = cmd.ExecuteReader()) rows = o.ResultSet(r);
                            o.Done(token, (ushort)(more | Tokens.DONE_COUNT), 0xC1, rows);
                        }
                        else
                        {
                            int count = cmd.ExecuteNonQuery();
                            ushort cur = (ushort)(verb == "insert" ? 0xC3 : verb == "delete" ? 0xC4 : verb == "update" ? 0xC5 : 0);
                            o.Done(token, (ushort)(more | (cur != 0 ? Tokens.DONE_COUNT : 0)), cur, cur != 0 ? count : 0);
                        }
                    }
                }
                if (stmts.Count == 0 && !rpc) o.Done(Tokens.DONE, 0, 0, 0);
                // The return status is always 0, whatever the statements did.
                if (rpc) { o.ReturnStatus(0); o.Done(Tokens.DONEPROC, 0, 0xE0, 0); }
            }
            catch (Exception e)
            {
                // The first failing statement ends the request and the statements after it do not
                // run; SQL Server goes on with the rest of a batch after many statement-level
                // errors.
                Console.Error.WriteLine("error: " + e.Message.Replace("\n", " ") + "\n  in: " + tsql);
                o.Error(e.Message.Replace("\r", "").Replace("\n", " "));
                o.Done(rpc ? Tokens.DONEPROC : Tokens.DONE, Tokens.DONE_ERROR, 0, 0);
            }
        }
    }
}

// The T-SQL this site writes, turned into SQLite's.
static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase;

    // Splits a batch into statements on ';' (outside string literals) and translates each.
    public static List<string> Statements(string sql)
    {
        // Cut into code and string literals: even indexes code, odd indexes literals.
        var seg = new List<string>();
        var code = new StringBuilder();
        int i = 0;
        while (i < sql.Length)
        {
            char c = sql[i];
            if (c == '\'')
            {
                int j = i + 1;
                while (j < sql.Length && (sql[j] != '\'' || (j + 1 < sql.Length && sql[j + 1] == '\'')))
                    j += sql[j] == '\'' ? 2 : 1;
                seg.Add(code.ToString()); code.Length = 0;
                seg.Add(sql.Substring(i, Math.Min(j + 1, sql.Length) - i));
                i = j + 1;
            }
            else if (c == '[')
            {
                int j = sql.IndexOf(']', i);
                if (j < 0) j = sql.Length - 1;
                code.Append(sql, i, j - i + 1);
                i = j + 1;
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
            }
            else { code.Append(c); i++; }
        }
        seg.Add(code.ToString());

        for (int k = 0; k < seg.Count; k += 2)
            seg[k] = Code(seg[k], k > 0, k + 1 < seg.Count);

        var stmts = new List<string>();
        var cur = new StringBuilder();
        for (int k = 0; k < seg.Count; k++)
        {
            if (k % 2 == 1) { cur.Append(seg[k]); continue; }
            string[] parts = seg[k].Split(';');
            cur.Append(parts[0]);
            for (int p = 1; p < parts.Length; p++) { stmts.Add(cur.ToString()); cur.Length = 0; cur.Append(parts[p]); }
        }
        stmts.Add(cur.ToString());

        var result = new List<string>();
        foreach (string s in stmts)
        {
            string t = s.Trim();
            if (t.Length == 0) continue;
            Match m = Regex.Match(t, @"^select\s+top\s*\(?\s*(\d+)\s*\)?\s+", I);
            // Only a SELECT TOP n at the very start of a statement is rewritten into LIMIT n; TOP
            // anywhere else is not translated.
            if (m.Success) t = "select " + t.Substring(m.Length) + " limit " + m.Groups[1].Value;
            result.Add(t);
        }
        return result;
    }

    // Translates a piece of code between string literals.
    static string Code(string s, bool literalBefore, bool literalAfter)
    {
        if (literalBefore) s = Regex.Replace(s, @"^\s*\+", " ||");
        if (literalAfter)
        {
            s = Regex.Replace(s, @"\+\s*$", "|| ");
            s = Regex.Replace(s, @"(?<![\w@#$])N$", "", I);   // N'...' unicode literal
        }
        s = Regex.Replace(s, @"\b(int|bigint)\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+not\s+null)?\s+primary\s+key(\s+clustered)?",
                          "integer primary key autoincrement", I);
        s = Regex.Replace(s, @"\bdefault\s+getdate\s*\(\s*\)", "default (getdate())", I);
        // GETDATE becomes SQLite's local time as text to whole seconds, where SQL Server returns a
        // datetime with fractions of a second.
        s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", I);
        s = Regex.Replace(s, @"(\[dbo\]|\bdbo)\.", "", I);
        s = Regex.Replace(s, @"\blen\s*\(", "length(", I);
        s = Regex.Replace(s, @"\b(n?varchar|varbinary)\s*\(\s*max\s*\)", "$1", I);
        s = Regex.Replace(s, @"@[\w@#$]+", m => m.Value.ToLowerInvariant());
        return s;
    }

    public static string Verb(string stmt)
    {
        Match m = Regex.Match(stmt, @"^\(*\s*(\w+)");
        return m.Success ? m.Groups[1].Value.ToLowerInvariant() : "";
    }
}

// One client connection: reads TDS messages, answers them.
class Session
{
    const byte PRELOGIN = 0x12, LOGIN7 = 0x10, SQLBATCH = 0x01, RPC = 0x03, ATTENTION = 0x06, REPLY = 0x04;
    const int PacketSize = 4096;
    static int nextSpid = 51;
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly int spid = Interlocked.Increment(ref nextSpid);

    public Session(TcpClient c) { client = c; c.NoDelay = true; net = c.GetStream(); }

    public void Run()
    {
        try
        {
            byte type; byte[] msg;
            while (ReadMessage(out type, out msg))
            {
                if (type == PRELOGIN) { Send(PreLoginAnswer()); continue; }
                var o = new Tokens();
                try
                {
                    switch (type)
                    {
                        case LOGIN7: Login(msg, o); break;
                        case SQLBATCH:
                            int start = AllHeadersLength(msg);
                            SqlServerStandIn.Execute(Encoding.Unicode.GetString(msg, start, msg.Length - start),
                                                     new Dictionary<string, object>(), o, false);
                            break;
                        case RPC: Rpc(msg, o); break;
                        // Nothing is cancelled: each request has already been answered before the
                        // next message is read, so an attention only gets a DONE with the
                        // attention bit, while SQL Server stops the running request.
                        case ATTENTION: o.Done(Tokens.DONE, Tokens.DONE_ATTN, 0, 0); break;
                        default: throw new NotSupportedException("packet type " + type);
                    }
                }
                catch (Exception e)   // a request the stand-in can't read: an error, and the connection goes on
                {
                    Console.Error.WriteLine("error: " + e.Message);
                    o = new Tokens();
                    o.Error("SQL Server stand-in: " + e.Message);
                    o.Done(Tokens.DONE, Tokens.DONE_ERROR, 0, 0);
                }
                Send(o.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("connection dropped: " + e.Message); }
        finally { client.Close(); }
    }

    // Reads packets up to the one marked end-of-message; their payloads make the message.
    // The status bits (reset connection etc.) need nothing here: sessions keep no state.
    bool ReadMessage(out byte type, out byte[] msg)
    {
        var body = new MemoryStream();
        var hdr = new byte[8];
        type = 0; msg = null;
        while (true)
        {
            if (!ReadExact(hdr, 8)) return false;
            type = hdr[0];
            int len = (hdr[2] << 8) | hdr[3];
            var payload = new byte[Math.Max(0, len - 8)];
            if (!ReadExact(payload, payload.Length)) return false;
            body.Write(payload, 0, payload.Length);
            if ((hdr[1] & 0x01) != 0) break;
        }
        msg = body.ToArray();
        return true;
    }

    bool ReadExact(byte[] buf, int n)
    {
        int got = 0;
        while (got < n)
        {
            int r = net.Read(buf, got, n - got);
            if (r <= 0) return false;
            got += r;
        }
        return true;
    }

    void Send(byte[] data)
    {
        int pos = 0; byte id = 1;
        do
        {
            int n = Math.Min(PacketSize - 8, data.Length - pos);
            var pkt = new byte[n + 8];
            pkt[0] = REPLY;
            pkt[1] = (byte)(pos + n >= data.Length ? 1 : 0);
            pkt[2] = (byte)((n + 8) >> 8); pkt[3] = (byte)(n + 8);
            pkt[4] = (byte)(spid >> 8); pkt[5] = (byte)spid;
            pkt[6] = id++;
            Buffer.BlockCopy(data, pos, pkt, 8, n);
            net.Write(pkt, 0, pkt.Length);
            pos += n;
        } while (pos < data.Length);
    }

    static byte[] PreLoginAnswer()
    {
        // Options: VERSION (6 bytes), ENCRYPTION = NOT_SUP, INSTOPT = 0, MARS = off; then 0xFF.
        byte[][] data = {
            new byte[] { 11, 0, 0x0C, 0x38, 0, 0 },
            new byte[] { 2 },
            new byte[] { 0 },
            new byte[] { 0 } };
        byte[] ids = { 0, 1, 2, 4 };
        var o = new MemoryStream();
        int offset = ids.Length * 5 + 1;
        for (int k = 0; k < ids.Length; k++)
        {
            o.WriteByte(ids[k]);
            o.WriteByte((byte)(offset >> 8)); o.WriteByte((byte)offset);
            o.WriteByte(0); o.WriteByte((byte)data[k].Length);
            offset += data[k].Length;
        }
        o.WriteByte(0xFF);
        foreach (byte[] d in data) o.Write(d, 0, d.Length);
        return o.ToArray();
    }

    // LOGIN7: any user and password is welcome; the answer names the database asked for.
    static void Login(byte[] msg, Tokens o)
    {
        string database = "master";
        if (msg.Length >= 72)
        {
            int ib = msg[68] | (msg[69] << 8), cch = msg[70] | (msg[71] << 8);
            if (cch > 0 && ib + cch * 2 <= msg.Length) database = Encoding.Unicode.GetString(msg, ib, cch * 2);
        }
        // The database the client asks for is only echoed back here; every database name reaches
        // the same SQLite file.
        o.EnvChange(1, Tokens.BVarChar(database), Tokens.BVarChar("master"));
        o.EnvChange(7, Tokens.Concat(new byte[] { 5 }, Tokens.Collation), new byte[] { 0 });
        // The packet size is fixed at 4096 whatever size LOGIN7 asks for, whereas SQL Server takes
        // the size the client requests.
        o.EnvChange(4, Tokens.BVarChar(PacketSize.ToString()), Tokens.BVarChar(PacketSize.ToString()));
        o.LoginAck();
        o.Done(Tokens.DONE, 0, 0, 0);
    }

    static int AllHeadersLength(byte[] msg)
    {
        if (msg.Length < 4) return 0;
        int total = BitConverter.ToInt32(msg, 0);
        return total >= 4 && total <= msg.Length ? total : 0;
    }

    // RPC: sp_executesql @stmt, @params, then the values.
    static void Rpc(byte[] msg, Tokens o)
    {
        var r = new Reader(msg, AllHeadersLength(msg));
        string proc;
        int nameLen = r.U16();
        if (nameLen == 0xFFFF) proc = r.U16() == 10 ? "sp_executesql" : "?";
        else proc = r.Ucs(nameLen).ToLowerInvariant();
        r.U16(); // option flags
        var names = new List<string>();
        var values = new List<object>();
        while (r.More && r.Peek() != 0x80 && r.Peek() != 0xFF)
        {
            names.Add(r.Ucs(r.U8()).ToLowerInvariant());
            // Status flags are skipped, so an OUTPUT parameter is bound as input only and no value
            // for it is sent back, unlike SQL Server, which returns output parameters.
            r.U8(); // status flags
            values.Add(r.Value());
        }
        if ((proc != "sp_executesql" && proc != "dbo.sp_executesql" && proc != "sys.sp_executesql") || values.Count == 0)
        {
            o.Error("the stand-in runs only sp_executesql, not " + proc);
            o.Done(Tokens.DONEPROC, Tokens.DONE_ERROR, 0, 0);
            return;
        }
        var prms = new Dictionary<string, object>();
        // The @params declaration is dropped and values are bound with the types they arrived in,
        // not converted to the declared types as SQL Server does.
        int first = values.Count > 1 && (names[1] == "" || names[1] == "@params") ? 2 : 1;
        for (int k = first; k < values.Count; k++) prms[names[k].StartsWith("@") ? names[k] : "@" + names[k]] = values[k];
        SqlServerStandIn.Execute(Convert.ToString(values[0]), prms, o, true);
    }
}

// Reads RPC parameter values (TYPE_INFO then the value, per MS-TDS) into what SQLite binds:
// integers as long, bits as 1/0, fractions as double, dates as 'yyyy-MM-dd HH:mm:ss', text as string.
class Reader
{
    readonly byte[] b; int pos;
    public Reader(byte[] buf, int start) { b = buf; pos = start; }
    public bool More { get { return pos < b.Length; } }
    public byte Peek() { return b[pos]; }
    public int U8() { return b[pos++]; }
    public int U16() { int v = b[pos] | (b[pos + 1] << 8); pos += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(b, pos); pos += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(b, pos); pos += 8; return v; }
    public byte[] Bytes(int n) { var v = new byte[n]; Buffer.BlockCopy(b, pos, v, 0, n); pos += n; return v; }
    public string Ucs(int chars) { string v = Encoding.Unicode.GetString(b, pos, chars * 2); pos += chars * 2; return v; }
    long UInt(int n) { long v = 0; for (int k = n - 1; k >= 0; k--) v = (v << 8) | b[pos + k]; pos += n; return v; }

    static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1), Epoch1 = new DateTime(1, 1, 1);
    static string Date(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
    static string Stamp(int days, long ticks300) { return Date(Epoch1900.AddDays(days).AddTicks((ticks300 * 10000000 + 150) / 300)); }
    static double Money(long v) { return (double)(v / 10000m); }

    public object Value()
    {
        int t = U8();
        switch (t)
        {
            case 0x1F: return null;                                  // NULLTYPE
            case 0x30: return Fixed(0x26, 1);                        // fixed-length types: as their nullable kin
            case 0x34: return Fixed(0x26, 2);
            case 0x38: return Fixed(0x26, 4);
            case 0x7F: return Fixed(0x26, 8);
            case 0x32: return Fixed(0x68, 1);
            case 0x3B: return Fixed(0x6D, 4);
            case 0x3E: return Fixed(0x6D, 8);
            case 0x7A: return Fixed(0x6E, 4);
            case 0x3C: return Fixed(0x6E, 8);
            case 0x3A: return Fixed(0x6F, 4);
            case 0x3D: return Fixed(0x6F, 8);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:   // INTN BITN FLTN MONEYN DATETIMN GUID
                {
                    U8();
                    int len = U8();
                    return len == 0 ? null : Fixed(t, len);
                }
            case 0x6A: case 0x6C:                                    // DECIMALN, NUMERICN
                {
                    U8(); U8(); int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    bool positive = U8() == 1;
                    byte[] mag = Bytes(len - 1);
                    decimal v = 0;
                    for (int k = mag.Length - 1; k >= 0; k--) v = v * 256 + mag[k];
                    for (int k = 0; k < scale; k++) v /= 10;
                    // Decimal and numeric values become double, so digits beyond a double's
                    // precision are lost, unlike SQL Server's exact decimals.
                    return (double)(positive ? v : -v);
                }
            case 0x28: { int len = U8(); if (len == 0) return null; return Date(Epoch1.AddDays(UInt(3))).Substring(0, 10); }
            case 0x29: case 0x2A: case 0x2B:                        // TIMEN, DATETIME2N, DATETIMEOFFSETN
                {
                    int scale = U8();
                    int len = U8();
                    if (len == 0) return null;
                    int tlen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    long units = UInt(tlen);
                    for (int k = scale; k < 7; k++) units *= 10;
                    var time = new TimeSpan(units);
                    // TIME keeps whole seconds only; DATETIME2 and DATETIMEOFFSET lose their
                    // fractions in Date too, and the offset is added into the time and then
                    // dropped.
                    if (t == 0x29) return time.ToString(@"hh\:mm\:ss");
                    var d = Epoch1.AddDays(UInt(3)).Add(time);
                    if (t == 0x2B) d = d.AddMinutes((short)U16());
                    return Date(d);
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:  // n/var/char, var/binary
                {
                    int max = U16();
                    bool text = t != 0xA5 && t != 0xAD;
                    // The collation sent with the type is skipped; Decode reads all non-Unicode
                    // text as code page 1252 whatever the collation says.
                    if (text) pos += 5;                              // collation
                    byte[] data;
                    if (max == 0xFFFF) data = Plp();
                    else { int len = U16(); data = len == 0xFFFF ? null : Bytes(len); }
                    return Decode(t, data);
                }
            case 0x63: case 0x23: case 0x22:                         // NTEXT, TEXT, IMAGE
                {
                    I32();
                    if (t != 0x22) pos += 5;
                    int len = I32();
                    return Decode(t, len < 0 ? null : Bytes(len));
                }
            case 0xF1:                                               // XML: UTF-16 with a byte order mark
                {
                    if (U8() != 0) throw new NotSupportedException("xml with a schema");
                    var x = (string)Decode(0xE7, Plp());
                    return x == null ? null : x.TrimStart('\uFEFF');
                }
            default: throw new NotSupportedException("parameter type 0x" + t.ToString("X2"));
        }
    }

    object Fixed(int t, int len)
    {
        switch (t)
        {
            case 0x26: return len == 1 ? U8() : len == 2 ? (short)U16() : len == 4 ? (long)I32() : I64();
            case 0x68: return (long)(U8() != 0 ? 1 : 0);
            case 0x6D: if (len == 4) { float f = BitConverter.ToSingle(b, pos); pos += 4; return (double)f; }
                       else { double d = BitConverter.ToDouble(b, pos); pos += 8; return d; }
            case 0x6E: if (len == 4) return Money(I32()); else { long hi = I32(); return Money((hi << 32) | (uint)I32()); }
            case 0x6F: if (len == 4) { int days = U16(); return Date(Epoch1900.AddDays(days).AddMinutes(U16())); }
                       else { int days = I32(); return Stamp(days, (uint)I32()); }
            default: return new Guid(Bytes(16)).ToString();
        }
    }

    byte[] Plp()
    {
        long total = I64();
        if (total == -1) return null;
        var o = new MemoryStream();
        while (true)
        {
            int n = I32();
            if (n == 0) break;
            o.Write(b, pos, n); pos += n;
        }
        return o.ToArray();
    }

    static object Decode(int t, byte[] data)
    {
        if (data == null) return null;
        if (t == 0xE7 || t == 0xEF || t == 0x63) return Encoding.Unicode.GetString(data);
        if (t == 0xA7 || t == 0xAF || t == 0x23) return Encoding.GetEncoding(1252).GetString(data);
        return data;
    }
}

// Writes the tokens of an answer (MS-TDS, TDS 7.4).
class Tokens
{
    public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    public const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409 with its flags, sort id 52.
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    const int Int = 0, Bit = 1, Date = 2, Float = 3, Text = 4;

    readonly MemoryStream o = new MemoryStream();
    public byte[] ToArray() { return o.ToArray(); }
    void U8(int v) { o.WriteByte((byte)v); }
    void U16(int v) { o.WriteByte((byte)v); o.WriteByte((byte)(v >> 8)); }
    void Raw(byte[] v) { o.Write(v, 0, v.Length); }
    void I32(int v) { Raw(BitConverter.GetBytes(v)); }
    void I64(long v) { Raw(BitConverter.GetBytes(v)); }

    public static byte[] Concat(byte[] a, byte[] b) { var r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
    public static byte[] BVarChar(string s) { return Concat(new[] { (byte)s.Length }, Encoding.Unicode.GetBytes(s)); }
    static byte[] UsVarChar(string s) { return Concat(new[] { (byte)s.Length, (byte)(s.Length >> 8) }, Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(int type, byte[] newValue, byte[] oldValue)
    {
        U8(0xE3); U16(1 + newValue.Length + oldValue.Length); U8(type); Raw(newValue); Raw(oldValue);
    }

    public void LoginAck()
    {
        byte[] name = BVarChar("Microsoft SQL Server");
        U8(0xAD); U16(1 + 4 + name.Length + 4);
        U8(1);                                   // SQL_TSQL
        Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        Raw(name);
        Raw(new byte[] { 11, 0, 0x0C, 0x38 });   // "11.0.3128"
    }

    public void Done(byte token, ushort status, ushort curcmd, long count)
    {
        U8(token); U16(status); U16(curcmd); I64(count);
    }

    public void ReturnStatus(int v) { U8(0x79); I32(v); }

    public void Error(string message)
    {
        if (message.Length > 4000) message = message.Substring(0, 4000);
        byte[] msg = UsVarChar(message), server = BVarChar("sqlserver-stand-in"), proc = BVarChar("");
        U8(0xAA); U16(4 + 1 + 1 + msg.Length + server.Length + proc.Length + 4);
        // Every error carries the same number, state and severity, where SQL Server sends values
        // that match the failure.
        I32(50000); U8(1); U8(16);
        Raw(msg); Raw(server); Raw(proc); I32(1);
    }

    // COLMETADATA and ROWs of one result set; returns the number of rows.
    public int ResultSet(SqliteDataReader r)
    {
        int n = r.FieldCount;
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                object v;
                try { v = r.GetValue(i); }
                catch { try { v = r.GetString(i); } catch { v = null; } }
                row[i] = v is DBNull ? null : v;
            }
            rows.Add(row);
        }
        var kinds = new int[n];
        var wide = new bool[n];   // INTN(8) / NVARCHAR(MAX)
        for (int i = 0; i < n; i++)
        {
            kinds[i] = KindOf(r.GetDataTypeName(i), rows, i);
            // Column types come from SQLite's declared types or from the values and are narrowed
            // to five kinds; a column whose values won't convert is sent as nvarchar, whereas SQL
            // Server's column types are fixed by the query.
            if (!Convertible(kinds[i], rows, i, out wide[i])) { kinds[i] = Text; Convertible(Text, rows, i, out wide[i]); }
        }
        U8(0x81); U16(n);
        for (int i = 0; i < n; i++)
        {
            // Every column is reported nullable, whatever the schema says.
            I32(0); U16(0x0001);                 // user type; flags: nullable
            switch (kinds[i])
            {
                case Int: U8(0x26); U8(wide[i] ? 8 : 4); break;
                case Bit: U8(0x68); U8(1); break;
                case Date: U8(0x6F); U8(8); break;
                case Float: U8(0x6D); U8(8); break;
                default: U8(0xE7); U16(wide[i] ? 0xFFFF : 8000); Raw(Collation); break;
            }
            string name = r.GetName(i) ?? "";
            Raw(BVarChar(name.Length > 128 ? name.Substring(0, 128) : name));
        }
        foreach (object[] row in rows)
        {
            U8(0xD1);
            for (int i = 0; i < n; i++) WriteValue(kinds[i], wide[i], row[i]);
        }
        return rows.Count;
    }

    static int KindOf(string declared, List<object[]> rows, int i)
    {
        string d = (declared ?? "").ToLowerInvariant();
        if (d.Contains("bit")) return Bit;
        if (d.Contains("int")) return Int;
        if (d.Contains("date") || d.Contains("time")) return Date;
        if (d.Contains("real") || d.Contains("floa") || d.Contains("doub") || d.Contains("money") || d.Contains("dec") || d.Contains("num")) return Float;
        if (d != "") return Text;
        int kind = -1;   // no declared type (an expression): go by the values
        foreach (object[] row in rows)
        {
            object v = row[i];
            if (v == null) continue;
            int k = v is bool ? Bit : v is long || v is int || v is short || v is byte ? Int
                  : v is double || v is float || v is decimal ? Float : v is System.DateTime ? Date : Text;
            if (kind == -1) kind = k;
            else if (kind != k) kind = (kind == Int || kind == Float) && (k == Int || k == Float) ? Float : Text;
        }
        return kind == -1 ? Text : kind;
    }

    // Turns the column's values into the kind's .NET type; false if one will not go.
    static bool Convertible(int kind, List<object[]> rows, int i, out bool wide)
    {
        wide = false;
        var ci = CultureInfo.InvariantCulture;
        foreach (object[] row in rows)
        {
            object v = row[i];
            if (v == null) continue;
            try
            {
                switch (kind)
                {
                    case Int: long l = Convert.ToInt64(v, ci); if (l < int.MinValue || l > int.MaxValue) wide = true; row[i] = l; break;
                    case Bit: row[i] = v is string ? ((string)v == "1" || ((string)v).ToLowerInvariant() == "true") : Convert.ToBoolean(v, ci); break;
                    case Date: row[i] = v is System.DateTime ? (System.DateTime)v : System.DateTime.Parse(Convert.ToString(v, ci), ci); break;
                    case Float: row[i] = Convert.ToDouble(v, ci); break;
                    default:
                        string s = v is System.DateTime ? ((System.DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", ci)
                                 : v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v, ci);
                        if (s.Length > 4000) wide = true;
                        row[i] = s;
                        break;
                }
            }
            catch (Exception) { return false; }
        }
        return true;
    }

    void WriteValue(int kind, bool wide, object v)
    {
        if (kind == Text && wide)
        {
            if (v == null) { I64(-1); return; }    // PLP_NULL
            byte[] data = Encoding.Unicode.GetBytes((string)v);
            I64(data.Length);
            if (data.Length > 0) { I32(data.Length); Raw(data); }
            I32(0);                                  // PLP terminator
            return;
        }
        if (kind == Text)
        {
            if (v == null) { U16(0xFFFF); return; }
            byte[] data = Encoding.Unicode.GetBytes((string)v);
            U16(data.Length); Raw(data);
            return;
        }
        if (v == null) { U8(0); return; }
        switch (kind)
        {
            case Int: if (wide) { U8(8); I64((long)v); } else { U8(4); I32((int)(long)v); } break;
            case Bit: U8(1); U8((bool)v ? 1 : 0); break;
            case Float: U8(8); Raw(BitConverter.GetBytes((double)v)); break;
            case Date:
                {
                    var d = (System.DateTime)v;
                    int days = (d.Date - new System.DateTime(1900, 1, 1)).Days;
                    long t = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                    if (t >= 300L * 86400) { days++; t -= 300L * 86400; }
                    U8(8); I32(days); I32((int)t);
                    break;
                }
        }
    }
}
