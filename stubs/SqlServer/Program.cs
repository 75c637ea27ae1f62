// Stand-in for SQL Server, which this machine does not have. It answers the part of the TDS
// protocol that SqlActions uses (pre-login without TLS, login with a user and password, and SQL
// batches) on 127.0.0.1, and runs each query on SQLite, one file per database in a data folder.
// Start: dotnet run --project stubs/SqlServer -- PORT USER PASSWORD DATAFOLDER
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class Program
    {
        private static string user;
        private static string password;
        private static string dataFolder;

        public static void Main(string[] args)
        {
            user = args[1];
            password = args[2];
            dataFolder = Directory.CreateDirectory(args[3]).FullName;
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1," + args[0]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            SqliteConnection db = null;
            try
            {
                using (var stream = client.GetStream())
                    while (true)
                    {
                        var message = new MemoryStream();
                        var header = new byte[8];
                        // A message may span packets; its last packet has status bit 0x01.
                        do
                        {
                            stream.ReadExactly(header);
                            var body = new byte[(header[2] << 8 | header[3]) - 8];
                            stream.ReadExactly(body);
                            message.Write(body);
                        } while ((header[1] & 0x01) == 0);

                        // Only pre-login, login and SQL batch messages get an answer here. Any
                        // other message type, such as an RPC request, is read and then dropped
                        // without a reply, unlike SQL Server, which answers it.
                        if (header[0] == 0x12)
                            Send(stream, PreLogin());
                        else if (header[0] == 0x10)
                            Send(stream, Login(message.ToArray(), ref db));
                        else if (header[0] == 0x01 && db != null)
                            Send(stream, Batch(message.ToArray(), db));
                    }
            }
            catch (IOException)
            {
                // The client has closed the connection.
            }
            finally
            {
                db?.Dispose();
                client.Dispose();
            }
        }

        private static void Send(Stream stream, byte[] data)
        {
            byte packetId = 1;
            for (var at = 0; ; packetId++)
            {
                var length = Math.Min(4088, data.Length - at);
                var last = at + length == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId, 0 });
                stream.Write(data, at, length);
                at += length;
                if (last)
                    return;
            }
        }

        private static byte[] PreLogin()
        {
            // VERSION at offset 11 (6 bytes), ENCRYPTION at offset 17 (1 byte: 0x02, not supported).
            return new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02 };
        }

        private static byte[] Login(byte[] login, ref SqliteConnection db)
        {
            var userName = LoginField(login, 40, false);
            var database = LoginField(login, 68, false);
            var reply = new MemoryStream();
            var w = new BinaryWriter(reply);
            if (userName != user || LoginField(login, 44, true) != password)
            {
                Error(w, 18456, 14, "Login failed for user '" + userName + "'.");
                Done(w, 0x02, 0);
                return reply.ToArray();
            }

            // A database name with no file yet gets a new, empty SQLite file, since the connection
            // opens in read-write-create mode. SQL Server instead rejects a login to a database
            // that does not exist.
            db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(dataFolder, database + ".db") }.ToString());
            db.Open();
            var body = new BinaryWriter(new MemoryStream());
            body.Write((byte)1);
            body.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(body, "SqlServer stand-in");
            body.Write(new byte[] { 16, 0, 0, 0 });
            Token(w, 0xAD, body);
            body = new BinaryWriter(new MemoryStream());
            body.Write((byte)1);
            BVarChar(body, database);
            BVarChar(body, "");
            Token(w, 0xE3, body);
            Done(w, 0x00, 0);
            return reply.ToArray();
        }

        /// <summary>
        /// A LOGIN7 string: its offset and length in characters stand at the given byte. Password
        /// bytes are decoded by XOR with 0xA5 and then swapping their two nibbles.
        /// </summary>
        private static string LoginField(byte[] login, int at, bool isPassword)
        {
            var offset = BitConverter.ToUInt16(login, at);
            var bytes = new byte[BitConverter.ToUInt16(login, at + 2) * 2];
            Array.Copy(login, offset, bytes, 0, bytes.Length);
            if (isPassword)
                for (var i = 0; i < bytes.Length; i++)
                {
                    var b = bytes[i] ^ 0xA5;
                    bytes[i] = (byte)((b << 4) | (b >> 4));
                }
            return Encoding.Unicode.GetString(bytes);
        }

        private static byte[] Batch(byte[] batch, SqliteConnection db)
        {
            // ALL_HEADERS comes first; its first four bytes give its length.
            var headers = BitConverter.ToInt32(batch, 0);
            var reply = new MemoryStream();
            var w = new BinaryWriter(reply);
            try
            {
                using (var cmd = db.CreateCommand())
                {
                    // The batch text runs as SQLite SQL, not T-SQL, so T-SQL-only syntax fails
                    // here even though SQL Server would accept it.
                    cmd.CommandText = Encoding.Unicode.GetString(batch, headers, batch.Length - headers);
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            Done(w, 0x10, Math.Max(reader.RecordsAffected, 0));
                            return reply.ToArray();
                        }

                        // Every column goes as NVARCHAR(4000): max length 8000 bytes and a collation.
                        w.Write((byte)0x81);
                        w.Write((ushort)reader.FieldCount);
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            w.Write(0u);
                            w.Write((ushort)0x0001);
                            w.Write((byte)0xE7);
                            w.Write((ushort)8000);
                            w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                            BVarChar(w, reader.GetName(i));
                        }

                        var rows = 0;
                        while (reader.Read())
                        {
                            w.Write((byte)0xD1);
                            for (var i = 0; i < reader.FieldCount; i++)
                            {
                                if (reader.IsDBNull(i))
                                {
                                    w.Write((ushort)0xFFFF);
                                    continue;
                                }
                                // Every value is sent as invariant-culture text, so an integer 1
                                // arrives as "1". SQL Server sends each column in its own binary
                                // type instead.
                                var value = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                                w.Write((ushort)value.Length);
                                w.Write(value);
                            }
                            rows++;
                        }
                        Done(w, 0x10, rows);
                    }
                }
            }
            catch (SqliteException e)
            {
                reply = new MemoryStream();
                w = new BinaryWriter(reply);
                // The error number is SQLite's error code and the severity is always 16. SQL
                // Server would send its own numbers, such as 208 for an unknown table.
                Error(w, e.SqliteErrorCode, 16, e.Message);
                Done(w, 0x02, 0);
            }
            return reply.ToArray();
        }

        private static void Error(BinaryWriter w, int number, byte severity, string text)
        {
            var body = new BinaryWriter(new MemoryStream());
            body.Write(number);
            body.Write((byte)1);
            body.Write(severity);
            body.Write((ushort)text.Length);
            body.Write(Encoding.Unicode.GetBytes(text));
            BVarChar(body, "SqlServer");
            BVarChar(body, "");
            body.Write(0);
            Token(w, 0xAA, body);
        }

        private static void Done(BinaryWriter w, ushort status, long rows)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }

        /// <summary>A token whose body follows its USHORT length.</summary>
        private static void Token(BinaryWriter w, byte token, BinaryWriter body)
        {
            var bytes = ((MemoryStream)body.BaseStream).ToArray();
            w.Write(token);
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        private static void BVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
