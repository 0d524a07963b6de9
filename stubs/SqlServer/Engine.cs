// Part of the SQL Server stand-in (see Tds.cs): keeps the data in a SQLite file, reads the product's
// T-SQL script (tables, table types, procedures) and runs each batch or procedure body, translated
// statement by statement to SQLite, with its parameters. GUIDs are stored as lower-case text,
// datetimes as "yyyy-MM-dd HH:mm:ss.fff" text, bits as 0/1.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public enum SqlType { NVarChar, Bit, TinyInt, SmallInt, Int, BigInt, Float, DateTime, Guid, VarBinary }

    public class ResultSet
    {
        public string[] Names;
        public SqlType[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    public interface IOutput
    {
        void Rows(ResultSet set);
        void Count(string command, int rows);
    }

    public class Parameter
    {
        public string Name;
        public object Value;
        public bool IsDefault;
    }

    public class SqlFault : Exception
    {
        public SqlFault(int number, byte @class, string message) : base(message)
        {
            Number = number;
            Class = @class;
        }

        public int Number { get; }
        public byte Class { get; }
        public string Procedure { get; set; }
    }

    public class Engine
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string[] Starters = { "BEGIN", "END", "ELSE", "IF", "DECLARE", "RETURN", "INSERT", "DELETE", "UPDATE", "COMMIT", "ROLLBACK", "WHILE", "RAISERROR", "CREATE", "DROP", "EXEC", "EXECUTE" };

        readonly SQLiteConnection db;
        readonly Dictionary<string, Procedure> procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<Declaration>> tableTypes = new Dictionary<string, List<Declaration>>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> identityTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> uniqueNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Engine(string file, IEnumerable<string> scripts)
        {
            foreach (var function in new[] { typeof(NewId), typeof(GetUtcDate), typeof(GetDate), typeof(DateAdd), typeof(DateDiff), typeof(Concat) })
                SQLiteFunction.RegisterFunction(function);
            bool fresh = !File.Exists(file) || new FileInfo(file).Length == 0;
            db = new SQLiteConnection("Data Source=" + file + ";BinaryGUID=False;DateTimeFormatString=" + DateFormat + ";Journal Mode=WAL;Synchronous=Off");
            db.Open();
            foreach (var script in scripts)
                foreach (var batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    Define(Tokenize(batch), fresh);
        }

        #region Calls

        public void ExecuteProcedure(string name, List<Parameter> parameters, IOutput output)
        {
            // Every procedure call and batch is serialized on one SQLite connection by this lock,
            // where SQL Server runs separate sessions at the same time.
            lock (db)
            {
                Procedure procedure;
                // Only the last dotted part of the name is kept, so any schema prefix resolves to
                // the same procedure, where SQL Server treats procedures in different schemas as
                // different objects.
                if (!procedures.TryGetValue(name.Split('.').Last().Trim('[', ']'), out procedure))
                    throw new SqlFault(2812, 16, "Could not find stored procedure '" + name + "'.");
                var given = new Dictionary<string, Parameter>(StringComparer.OrdinalIgnoreCase);
                foreach (var parameter in parameters) given[parameter.Name.TrimStart('@')] = parameter;
                var unknown = given.Keys.FirstOrDefault(k => procedure.Parameters.All(d => !d.Name.Equals(k, StringComparison.OrdinalIgnoreCase)));
                if (unknown != null)
                    throw new SqlFault(8145, 16, "@" + unknown + " is not a parameter for procedure " + procedure.Name + ".") { Procedure = procedure.Name };

                Run(procedure.Name, () => Call(procedure, given, output));
            }
        }

        void Call(Procedure procedure, Dictionary<string, Parameter> given, IOutput output)
        {
            var context = new Context { Output = output };
            foreach (var declaration in procedure.Parameters)
            {
                Parameter parameter;
                given.TryGetValue(declaration.Name, out parameter);
                List<Declaration> columns;
                if (tableTypes.TryGetValue(declaration.Type, out columns))
                {
                    FillTable(context, declaration.Name, columns, parameter?.Value as List<object[]>);
                    continue;
                }
                object value;
                if (parameter != null && !parameter.IsDefault) value = parameter.Value;
                else if (declaration.Default != null) value = Scalar(declaration.Default, context);
                else throw new SqlFault(201, 16, "Procedure or function '" + procedure.Name + "' expects parameter '@" + declaration.Name + "', which was not supplied.");
                context.Declare(declaration.Name, declaration.Type, value);
            }
            Run(procedure.Body, context);
        }

        public void ExecuteBatch(string text, List<Parameter> parameters, IOutput output)
        {
            lock (db)
            {
                var context = new Context { Output = output };
                foreach (var parameter in parameters) context.Vars[parameter.Name.TrimStart('@')] = parameter.Value;
                Run(null, () => Run(new Parser(Tokenize(text)).ParseAll(), context));
            }
        }

        void Run(string procedure, Action action)
        {
            // The whole call or batch runs in one transaction that commits only if nothing throws,
            // so a failure undoes every earlier statement too. Outside an explicit transaction,
            // SQL Server commits each statement on its own, so earlier statements would stay.
            using (var transaction = db.BeginTransaction())
            {
                try
                {
                    action();
                }
                catch (SQLiteException e)
                {
                    throw Fault(e, procedure);
                }
                catch (SqlFault fault)
                {
                    fault.Procedure = fault.Procedure ?? procedure;
                    throw;
                }
                transaction.Commit();
            }
        }

        SqlFault Fault(SQLiteException e, string procedure)
        {
            var text = e.Message;
            var unique = Regex.Match(text, @"UNIQUE constraint failed: (\w+)\.");
            var notNull = Regex.Match(text, @"NOT NULL constraint failed: (\w+)\.(\w+)");
            SqlFault fault;
            if (unique.Success)
            {
                string name;
                uniqueNames.TryGetValue(unique.Groups[1].Value, out name);
                // Every SQLite unique failure is reported as a UNIQUE KEY violation, including
                // primary keys, where SQL Server's message names a PRIMARY KEY constraint for
                // those. The constraint name is the one recorded for the table, or PK_ plus the
                // table name.
                fault = new SqlFault(2627, 14, "Violation of UNIQUE KEY constraint '" + (name ?? "PK_" + unique.Groups[1].Value) + "'. Cannot insert duplicate key in object 'dbo." + unique.Groups[1].Value + "'.");
            }
            else if (notNull.Success)
                fault = new SqlFault(515, 16, "Cannot insert the value NULL into column '" + notNull.Groups[2].Value + "', table '" + notNull.Groups[1].Value + "'; column does not allow nulls.");
            else
                fault = new SqlFault(50000, 16, text.Replace("\r", "").Replace("\n", " "));
            fault.Procedure = procedure;
            return fault;
        }

        void FillTable(Context context, string name, List<Declaration> columns, List<object[]> rows)
        {
            var table = "tvp_" + name.ToLowerInvariant();
            NonQuery("DROP TABLE IF EXISTS temp." + table, null);
            NonQuery("CREATE TEMP TABLE " + table + " (" + string.Join(", ", columns.Select(c => "\"" + c.Name + "\" " + c.Type)) + ")", null);
            var insert = "INSERT INTO temp." + table + " VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            foreach (var row in rows ?? new List<object[]>())
                NonQuery(insert, row.Select((v, i) => new KeyValuePair<string, object>("p" + i, v)));
            context.Tables[name] = "temp." + table;
        }

        #endregion

        #region Script

        void Define(List<Token> t, bool fresh)
        {
            if (t.Count == 0) return;
            if (Is(t, 0, "CREATE") && Is(t, 1, "PROCEDURE", "PROC"))
            {
                int i = 2;
                var procedure = new Procedure { Name = t[i++].Text };
                for (; t[i].Text == "."; i += 2) procedure.Name = t[i + 1].Text;
                int end = t.FindIndex(i, k => Is(k, "AS"));
                foreach (var part in Split(t.GetRange(i, end - i)))
                {
                    if (part.Count == 0 || part[0].Kind != 'v') continue;
                    var equals = part.FindIndex(k => k.Text == "=");
                    // OUTPUT and READONLY are dropped from the default. No output value is ever
                    // sent back to the caller, unlike SQL Server, which returns output parameters.
                    procedure.Parameters.Add(new Declaration
                    {
                        Name = part[0].Text.TrimStart('@'),
                        Type = part[1].Text.ToLowerInvariant(),
                        Default = equals < 0 ? null : part.Skip(equals + 1).TakeWhile(k => !Is(k, "READONLY", "OUTPUT", "OUT")).ToList()
                    });
                }
                procedure.Body = new Parser(t.GetRange(end + 1, t.Count - end - 1)).ParseAll();
                procedures[procedure.Name] = procedure;
            }
            else if (Is(t, 0, "CREATE") && Is(t, 1, "TYPE"))
            {
                var open = t.FindIndex(k => k.Text == "(");
                tableTypes[t[2].Text] = Split(t.GetRange(open + 1, t.Count - open - 2))
                    .Select(c => new Declaration { Name = c[0].Text, Type = c[1].Text.ToLowerInvariant() }).ToList();
            }
            else
            {
                var statements = new Parser(t).ParseAll();
                foreach (var statement in statements.OfType<Simple>().Where(s => Is(s.Tokens, 0, "CREATE") && Is(s.Tokens, 1, "TABLE")))
                    statement.Tokens = TableDefinition(statement.Tokens);
                if (fresh)
                    Run(null, () => Run(statements, new Context()));
            }
        }

        /// <summary>CREATE TABLE in T-SQL to SQLite: int IDENTITY becomes the rowid, (max) goes, text compares case-insensitively.</summary>
        List<Token> TableDefinition(List<Token> t)
        {
            var table = t[2].Text;
            var result = new List<Token>();
            for (int i = 0; i < t.Count; i++)
            {
                if (Is(t, i, "IDENTITY"))
                {
                    identityTables.Add(table);
                    result[result.Count - 1] = new Token('w', "INTEGER");
                    result.Add(new Token('w', "PRIMARY KEY AUTOINCREMENT"));
                    // The IDENTITY seed and increment are skipped, so the rowid numbering starts
                    // at 1 and steps by 1 whatever the script declares, unlike SQL Server, which
                    // honours both.
                    i += 5;
                    if (Is(t, i + 1, "PRIMARY")) i += 2;
                    continue;
                }
                if (Is(t, i, "CONSTRAINT") && Is(t, i + 2, "UNIQUE")) uniqueNames[table] = t[i + 1].Text;
                if (Is(t, i, "CLUSTERED", "NONCLUSTERED")) continue;
                result.Add(t[i]);
                if (Is(t, i, "NVARCHAR", "VARCHAR", "NCHAR", "CHAR", "NTEXT"))
                {
                    if (t[i + 1].Text == "(" && !Is(t, i + 2, "MAX")) result.AddRange(t.GetRange(i + 1, 3));
                    i += t[i + 1].Text == "(" ? 3 : 0;
                    result.Add(new Token('w', "COLLATE NOCASE"));
                }
            }
            return result;
        }

        #endregion

        #region Statements

        void Run(IEnumerable<Stmt> statements, Context context)
        {
            foreach (var statement in statements)
            {
                if (context.Returned) return;
                Run(statement, context);
            }
        }

        void Run(Stmt statement, Context context)
        {
            if (statement == null || context.Returned) return;
            var block = statement as Block;
            if (block != null)
            {
                Run(block.Items, context);
                return;
            }
            var condition = statement as IfStmt;
            if (condition != null)
            {
                var test = new List<Token> { new Token('w', "CASE"), new Token('w', "WHEN") };
                test.AddRange(condition.Condition);
                test.AddRange(Tokenize("THEN 1 ELSE 0 END"));
                Run(Convert.ToInt64(Scalar(test, context)) == 1 ? condition.Then : condition.Else, context);
                return;
            }

            var t = ((Simple)statement).Tokens;
            var head = t[0].Kind == 'w' ? t[0].Text.ToUpperInvariant() : "";
            // Only the heads below are interpreted. WHILE gets no loop handling and goes to SQLite
            // as written, where SQL Server would repeat the block.
            switch (head)
            {
                case "RETURN":
                    context.Returned = true;
                    return;
                case "DECLARE":
                    foreach (var part in Split(t.Skip(1).ToList()))
                    {
                        var equals = part.FindIndex(k => k.Text == "=");
                        context.Declare(part[0].Text.TrimStart('@'), part[1].Text.ToLowerInvariant(), equals < 0 ? null : Scalar(part.Skip(equals + 1).ToList(), context));
                    }
                    return;
                case "SET":
                    if (t.Count > 2 && t[1].Kind == 'v' && t[2].Text == "=")
                        context.Assign(t[1].Text.TrimStart('@'), Scalar(t.Skip(3).ToList(), context));
                    return;
                case "EXEC":
                case "EXECUTE":
                    Procedure called;
                    // A known procedure is called with no arguments, so any arguments written
                    // after its name are ignored, where SQL Server passes them. Any other EXEC
                    // runs its string in this same context, so it sees and changes the caller's
                    // variables, where SQL Server gives dynamic SQL its own scope.
                    if (procedures.TryGetValue(t[1].Text, out called))
                        Call(called, new Dictionary<string, Parameter>(), context.Output);
                    else
                        Run(new Parser(Tokenize((string)Scalar(Split(t.Skip(2).ToList())[0], context))).ParseAll(), context);
                    return;
                case "RAISERROR":
                    // This always raises number 50000 at severity 16 with the first string literal
                    // as written. Severity, state and %-style substitution are ignored, where SQL
                    // Server uses them and treats severity 10 or lower as informational rather
                    // than an error.
                    throw new SqlFault(50000, 16, t.First(k => k.Kind == 's').Text);
                case "SELECT":
                    if (t.Count > 2 && t[1].Kind == 'v' && t[2].Text == "=")
                    {
                        AssignSelect(t, context);
                        return;
                    }
                    var set = Query(t, context);
                    context.Vars["__rowcount"] = (long)set.Rows.Count;
                    context.Output?.Rows(set);
                    return;
            }

            var rows = NonQuery(Translate(t, context), Bindings(context));
            if (head == "INSERT" || head == "UPDATE" || head == "DELETE")
            {
                context.Vars["__rowcount"] = (long)rows;
                if (head == "INSERT")
                {
                    var table = t[Is(t, 1, "INTO") ? 2 : 1].Text;
                    context.Vars["__identity"] = identityTables.Contains(table) ? (object)db.LastInsertRowId : null;
                }
                context.Output?.Count(head, rows);
            }
        }

        void AssignSelect(List<Token> t, Context context)
        {
            var end = IndexAtDepth(t, 1, "FROM");
            var items = Split(t.GetRange(1, end - 1));
            var query = new List<Token> { t[0] };
            foreach (var item in items)
            {
                if (query.Count > 1) query.Add(new Token('p', ","));
                query.AddRange(item.Skip(2));
            }
            query.AddRange(t.Skip(end));
            var set = Query(query, context);
            if (set.Rows.Count > 0)
                for (int i = 0; i < items.Count; i++) context.Assign(items[i][0].Text.TrimStart('@'), set.Rows.Last()[i]);
        }

        object Scalar(List<Token> expression, Context context)
        {
            var t = new List<Token> { new Token('w', "SELECT") };
            t.AddRange(expression);
            var set = Query(t, context);
            return set.Rows.Count == 0 ? null : set.Rows[0][0];
        }

        ResultSet Query(List<Token> t, Context context)
        {
            var hints = Hints(t, context);
            var sql = Translate(t, context);
            var set = new ResultSet();
            using (var command = new SQLiteCommand(sql, db))
            {
                Bind(command, Bindings(context));
                using (var reader = command.ExecuteReader())
                {
                    int n = reader.FieldCount;
                    set.Names = Enumerable.Range(0, n).Select(reader.GetName).ToArray();
                    var declared = Enumerable.Range(0, n).Select(i => (reader.GetDataTypeName(i) ?? "").ToLowerInvariant()).ToArray();
                    while (reader.Read())
                    {
                        var row = new object[n];
                        for (int i = 0; i < n; i++)
                        {
                            var value = reader.GetValue(i);
                            row[i] = value is DBNull ? null : value;
                        }
                        set.Rows.Add(row);
                    }
                    set.Types = new SqlType[n];
                    for (int i = 0; i < n; i++)
                    {
                        string hint;
                        hints.TryGetValue(set.Names[i], out hint);
                        int column = i;
                        var values = set.Rows.Select(r => r[column]).Where(v => v != null).ToList();
                        // Without a declared type or a CAST or variable hint, the type is guessed
                        // from the values returned. A column that is all null comes back as
                        // NVarChar, where SQL Server reports the column's real type.
                        set.Types[i] = TypeOf(hint ?? declared[i], values);
                        foreach (var row in set.Rows) row[i] = ToType(row[i], set.Types[i]);
                    }
                }
            }
            return set;
        }

        int NonQuery(string sql, IEnumerable<KeyValuePair<string, object>> bindings)
        {
            using (var command = new SQLiteCommand(sql, db))
            {
                Bind(command, bindings);
                return command.ExecuteNonQuery();
            }
        }

        static void Bind(SQLiteCommand command, IEnumerable<KeyValuePair<string, object>> bindings)
        {
            foreach (var binding in bindings ?? Enumerable.Empty<KeyValuePair<string, object>>())
                command.Parameters.AddWithValue("@" + binding.Key, Storage(binding.Value));
        }

        static IEnumerable<KeyValuePair<string, object>> Bindings(Context context)
        {
            foreach (var name in context.Used)
            {
                object value;
                if (!context.Vars.TryGetValue(name, out value) && !name.StartsWith("__"))
                    throw new SqlFault(137, 15, "Must declare the scalar variable \"@" + name + "\".");
                yield return new KeyValuePair<string, object>(name, value);
            }
        }

        #endregion

        #region Values

        /// <summary>The stored form of a value: text GUIDs and datetimes, integer bits.</summary>
        internal static object Storage(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is Guid) return ((Guid)value).ToString();
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is string || value is byte[] || value is double || value is long) return value;
            if (value is float || value is decimal) return Convert.ToDouble(value);
            return Convert.ToInt64(value);
        }

        /// <summary>A value in the CLR type of a declared T-SQL type.</summary>
        internal static object Coerce(object value, string type)
        {
            if (value == null || value is DBNull) return null;
            switch (TypeOf(type, null))
            {
                case SqlType.Guid: return value is Guid ? value : (object)Guid.Parse(value.ToString());
                case SqlType.DateTime: return value is DateTime ? value : (object)DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                case SqlType.Bit: return value is bool ? value : (object)(Convert.ToInt64(value) != 0);
                case SqlType.TinyInt: case SqlType.SmallInt: case SqlType.Int: case SqlType.BigInt:
                    return value is bool ? ((bool)value ? 1L : 0L) : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case SqlType.NVarChar: return value is string || value is byte[] ? value : Convert.ToString(Storage(value), CultureInfo.InvariantCulture);
                default: return value;
            }
        }

        static object ToType(object value, SqlType type)
        {
            if (value == null) return null;
            if (type == SqlType.NVarChar && !(value is string)) return Convert.ToString(Storage(value), CultureInfo.InvariantCulture);
            if (type == SqlType.Float) return Convert.ToDouble(value);
            return Coerce(value, type.ToString());
        }

        static SqlType TypeOf(string name, List<object> values)
        {
            name = (name ?? "").ToLowerInvariant();
            if (name.StartsWith("uniqueidentifier") || name == "guid") return SqlType.Guid;
            if (name.StartsWith("datetime") || name == "date" || name == "smalldatetime") return SqlType.DateTime;
            if (name == "bit") return SqlType.Bit;
            if (name == "tinyint") return SqlType.TinyInt;
            if (name == "smallint") return SqlType.SmallInt;
            if (name == "int" || name == "integer") return SqlType.Int;
            if (name == "bigint") return SqlType.BigInt;
            if (name == "float" || name == "real") return SqlType.Float;
            if (name.Contains("binary") || name == "blob") return SqlType.VarBinary;
            if (name.Contains("char") || name.Contains("text") || values == null) return SqlType.NVarChar;
            if (values.Count > 0 && values.All(v => v is long)) return values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? SqlType.Int : SqlType.BigInt;
            if (values.Count > 0 && values.All(v => v is double || v is long)) return SqlType.Float;
            if (values.Count > 0 && values.All(v => v is byte[])) return SqlType.VarBinary;
            return SqlType.NVarChar;
        }

        #endregion

        #region Translation

        /// <summary>Result column types that SQLite can't tell: CAST(... AS type) AS name, @variable AS name.</summary>
        static Dictionary<string, string> Hints(List<Token> t, Context context)
        {
            var hints = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int start = Is(t, 1, "DISTINCT") ? 2 : 1, end = IndexAtDepth(t, 1, "FROM");
            if (Is(t, start, "TOP")) start = (t[start + 1].Text == "(" ? Match(t, start + 1) : start + 1) + 1;
            foreach (var item in Split(t.GetRange(start, end - start)))
            {
                if (item.Count < 3 || !Is(item, item.Count - 2, "AS")) continue;
                string type = null;
                int @as = Match(item, 1);
                while (Is(item, 0, "CAST") && !Is(item, --@as, "AS")) { }
                if (Is(item, 0, "CAST")) type = item[@as + 1].Text;
                else if (item.Count == 3 && item[0].Kind == 'v') context.Types.TryGetValue(item[0].Text.TrimStart('@'), out type);
                if (type != null) hints[item[item.Count - 1].Text] = type;
            }
            return hints;
        }

        string Translate(List<Token> t, Context context)
        {
            context.Used.Clear();
            var sql = new StringBuilder();
            Emit(t, 0, t.Count, context, sql);
            return sql.ToString();
        }

        void Emit(List<Token> t, int from, int to, Context context, StringBuilder sql)
        {
            var limits = new Dictionary<int, string>();
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                var k = t[i];
                var word = k.Kind == 'w' ? k.Text.ToUpperInvariant() : "";
                string limit;
                if (k.Kind == 'p' && k.Text == "(") depth++;
                else if (k.Kind == 'p' && k.Text == ")")
                {
                    if (limits.TryGetValue(depth, out limit)) sql.Append("LIMIT " + limit + " ");
                    limits.Remove(depth--);
                }
                else if (word == "TOP")
                {
                    int close = t[i + 1].Text == "(" ? Match(t, i + 1) : i + 1;
                    limits[depth] = Inner(t, close == i + 1 ? i + 1 : i + 2, close == i + 1 ? i + 2 : close, context);
                    i = close;
                    continue;
                }
                else if (word == "OFFSET")
                {
                    int rows = IndexAtDepth(t, i, "ROWS"), fetch = IndexAtDepth(t, rows + 1, "ROWS");
                    sql.Append("LIMIT (" + Inner(t, rows + 3, fetch, context) + ") OFFSET (" + Inner(t, i + 1, rows, context) + ") ");
                    i = fetch + 1;
                    continue;
                }
                else if (word == "CAST")
                {
                    int close = Match(t, i + 1), @as = close - 1;
                    while (!Is(t, @as, "AS")) @as--;
                    var type = TypeOf(t[@as + 1].Text, null);
                    var inner = Inner(t, i + 2, @as, context);
                    sql.Append(type == SqlType.Guid || type == SqlType.DateTime ? "(" + inner + ") "
                        : "CAST(" + inner + " AS " + (type == SqlType.NVarChar ? "TEXT" : type == SqlType.Float ? "REAL" : "INTEGER") + ") ");
                    i = close;
                    continue;
                }
                else if (word == "DATEADD" || word == "DATEDIFF")
                {
                    sql.Append(word + "('" + t[i + 2].Text.ToLowerInvariant() + "' ");
                    i += 2;
                    continue;
                }
                else if (word == "SCOPE_IDENTITY")
                {
                    context.Used.Add("__identity");
                    sql.Append("@__identity ");
                    i += 2;
                    continue;
                }

                switch (k.Kind)
                {
                    case 'v':
                        var name = k.Text.TrimStart('@').ToLowerInvariant();
                        name = name == "rowcount" || name == "identity" ? "__" + name : name;
                        string table;
                        if (context.Tables.TryGetValue(name, out table))
                            sql.Append(table + " ");
                        else
                        {
                            context.Used.Add(name);
                            sql.Append("@" + name + " ");
                        }
                        break;
                    case 's':
                        sql.Append("'" + k.Text.Replace("'", "''") + "' ");
                        break;
                    case 'q':
                        sql.Append("\"" + k.Text + "\" ");
                        break;
                    default:
                        sql.Append(word == "ISNULL" ? "IFNULL" : word == "LEN" ? "LENGTH" : word == "STRING_AGG" ? "GROUP_CONCAT" : k.Text).Append(' ');
                        break;
                }
            }
            string last;
            if (limits.TryGetValue(0, out last)) sql.Append("LIMIT " + last);
        }

        string Inner(List<Token> t, int from, int to, Context context)
        {
            var sql = new StringBuilder();
            Emit(t, from, to, context, sql);
            return sql.ToString();
        }

        static int Match(List<Token> t, int open)
        {
            for (int i = open, depth = 0; i < t.Count; i++)
            {
                if (t[i].Kind != 'p') continue;
                if (t[i].Text == "(") depth++;
                else if (t[i].Text == ")" && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        static int IndexAtDepth(List<Token> t, int from, string word)
        {
            for (int i = from, depth = 0; i < t.Count; i++)
            {
                if (t[i].Kind == 'p' && t[i].Text == "(") depth++;
                else if (t[i].Kind == 'p' && t[i].Text == ")") depth--;
                else if (depth == 0 && Is(t, i, word)) return i;
            }
            return t.Count;
        }

        /// <summary>Splits at the commas outside parentheses.</summary>
        static List<List<Token>> Split(List<Token> t)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int depth = 0;
            foreach (var k in t)
            {
                if (k.Kind == 'p' && k.Text == "(") depth++;
                if (k.Kind == 'p' && k.Text == ")") depth--;
                if (depth == 0 && k.Kind == 'p' && k.Text == ",") parts.Add(new List<Token>());
                else parts.Last().Add(k);
            }
            return parts;
        }

        static bool Is(List<Token> t, int i, params string[] words)
        {
            return i >= 0 && i < t.Count && Is(t[i], words);
        }

        static bool Is(Token k, params string[] words)
        {
            return k.Kind == 'w' && words.Any(w => w.Length == 0 || string.Equals(w, k.Text, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Tokens and parsing

        internal class Token
        {
            public Token(char kind, string text)
            {
                Kind = kind;
                Text = text;
            }

            /// <summary>w word, q quoted name, v @variable, s string, n number, p punctuation.</summary>
            public char Kind;
            public string Text;
        }

        static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i], next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c)) i++;
                else if (c == '-' && next == '-') i = sql.IndexOf('\n', i) < 0 ? sql.Length : sql.IndexOf('\n', i);
                else if (c == '/' && next == '*') i = sql.IndexOf("*/", i, StringComparison.Ordinal) + 2;
                else if (c == '\'' || (c == 'N' || c == 'n') && next == '\'')
                {
                    var text = new StringBuilder();
                    for (i = c == '\'' ? i + 1 : i + 2; i < sql.Length; i++)
                    {
                        if (sql[i] == '\'' && (i + 1 >= sql.Length || sql[i + 1] != '\'')) break;
                        if (sql[i] == '\'') i++;
                        text.Append(sql[i]);
                    }
                    i++;
                    tokens.Add(new Token('s', text.ToString()));
                }
                else if (c == '[' || c == '"')
                {
                    i = sql.IndexOf(c == '[' ? ']' : '"', i + 1) + 1;
                    tokens.Add(new Token('q', sql.Substring(start + 1, i - start - 2)));
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$' || char.IsDigit(c) && sql[i] == '.')) i++;
                    tokens.Add(new Token(c == '@' ? 'v' : char.IsDigit(c) ? 'n' : 'w', sql.Substring(start, i - start)));
                }
                else
                {
                    var pair = sql.Substring(i, Math.Min(2, sql.Length - i));
                    i += pair == "<=" || pair == ">=" || pair == "<>" || pair == "!=" || pair == "||" ? 2 : 1;
                    tokens.Add(new Token('p', sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        internal abstract class Stmt { }

        class Block : Stmt
        {
            public List<Stmt> Items = new List<Stmt>();
        }

        class IfStmt : Stmt
        {
            public List<Token> Condition;
            public Stmt Then, Else;
        }

        class Simple : Stmt
        {
            public List<Token> Tokens;
        }

        class Parser
        {
            readonly List<Token> t;
            int i;

            public Parser(List<Token> tokens)
            {
                t = tokens;
            }

            public List<Stmt> ParseAll()
            {
                var list = new List<Stmt>();
                while (i < t.Count)
                {
                    var statement = Next();
                    if (statement != null) list.Add(statement);
                }
                return list;
            }

            Stmt Next()
            {
                if (t[i].Text == ";" && t[i].Kind == 'p')
                {
                    i++;
                    return null;
                }
                if (Is(t, i, "BEGIN") && !Is(t, i + 1, "TRAN", "TRANSACTION"))
                {
                    var block = new Block();
                    for (i++; i < t.Count && !Is(t, i, "END");)
                    {
                        var statement = Next();
                        if (statement != null) block.Items.Add(statement);
                    }
                    i++;
                    return block;
                }
                if (Is(t, i, "BEGIN", "COMMIT", "ROLLBACK"))
                {
                    // BEGIN TRAN, COMMIT and ROLLBACK are dropped, so an explicit ROLLBACK undoes
                    // nothing here, unlike SQL Server.
                    i += Is(t, i + 1, "TRAN", "TRANSACTION") ? 2 : 1;
                    return null;
                }
                if (Is(t, i, "IF"))
                {
                    i++;
                    var statement = new IfStmt { Condition = Collect() };
                    while (i < t.Count && (statement.Then = Next()) == null) { }
                    while (i < t.Count && t[i].Text == ";") i++;
                    if (Is(t, i, "ELSE"))
                    {
                        i++;
                        while (i < t.Count && (statement.Else = Next()) == null) { }
                    }
                    return statement;
                }
                return new Simple { Tokens = Collect() };
            }

            List<Token> Collect()
            {
                var list = new List<Token>();
                string head = Is(t, i, "") ? t[i].Text.ToUpperInvariant() : "";
                int depth = 0, cases = 0;
                bool values = false, select = false;
                for (; i < t.Count; i++)
                {
                    var k = t[i];
                    var word = k.Kind == 'w' ? k.Text.ToUpperInvariant() : "";
                    if (depth == 0 && cases == 0 && list.Count > 0)
                    {
                        if (k.Kind == 'p' && k.Text == ";") break;
                        if (Starters.Contains(word) || word == "SET" && head != "UPDATE") break;
                        if (word == "SELECT" && !Is(list, list.Count - 1, "UNION", "ALL", "EXCEPT", "INTERSECT") && !(head == "INSERT" && !values && !select)) break;
                    }
                    if (k.Kind == 'p' && k.Text == "(") depth++;
                    else if (k.Kind == 'p' && k.Text == ")") depth--;
                    else if (word == "CASE") cases++;
                    else if (word == "END" && cases > 0) cases--;
                    else if (depth == 0 && word == "VALUES") values = true;
                    else if (depth == 0 && word == "SELECT") select = true;
                    list.Add(k);
                }
                return list;
            }
        }

        class Declaration
        {
            public string Name, Type;
            public List<Token> Default;
        }

        class Procedure
        {
            public string Name;
            public List<Declaration> Parameters = new List<Declaration>();
            public List<Stmt> Body;
        }

        class Context
        {
            public readonly Dictionary<string, object> Vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, string> Tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Used = new HashSet<string>();
            public IOutput Output;
            public bool Returned;

            public void Declare(string name, string type, object value)
            {
                Types[name] = type;
                Vars[name] = Coerce(value, type);
            }

            public void Assign(string name, object value)
            {
                string type;
                Vars[name] = Types.TryGetValue(name, out type) ? Coerce(value, type) : value;
            }
        }

        #endregion
    }

    #region Functions

    [SQLiteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
    class NewId : SQLiteFunction
    {
        public override object Invoke(object[] args) => Guid.NewGuid().ToString();
    }

    [SQLiteFunction(Name = "GETUTCDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
    class GetUtcDate : SQLiteFunction
    {
        public override object Invoke(object[] args) => Engine.Storage(DateTime.UtcNow);
    }

    [SQLiteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
    class GetDate : SQLiteFunction
    {
        public override object Invoke(object[] args) => Engine.Storage(DateTime.Now);
    }

    [SQLiteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
    class DateAdd : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[2] is DBNull || args[1] is DBNull) return DBNull.Value;
            var date = (DateTime)Engine.Coerce(args[2], "datetime");
            var n = Convert.ToDouble(args[1]);
            switch ((string)args[0])
            {
                case "year": case "yy": return Engine.Storage(date.AddYears((int)n));
                case "month": case "mm": return Engine.Storage(date.AddMonths((int)n));
                case "hour": case "hh": return Engine.Storage(date.AddHours(n));
                case "minute": case "mi": case "n": return Engine.Storage(date.AddMinutes(n));
                case "second": case "ss": case "s": return Engine.Storage(date.AddSeconds(n));
                case "millisecond": case "ms": return Engine.Storage(date.AddMilliseconds(n));
                // Every other datepart adds days, including week and quarter, where SQL Server
                // adds 7 days per week and 3 months per quarter.
                default: return Engine.Storage(date.AddDays(n));
            }
        }
    }

    [SQLiteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
    class DateDiff : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[1] is DBNull || args[2] is DBNull) return DBNull.Value;
            // The result is elapsed time truncated toward zero, where SQL Server counts datepart
            // boundaries crossed. For example, from 23:59 to 00:01 the next day this gives 0 days,
            // and SQL Server gives 1. Year and month fall to the day case here.
            var span = (DateTime)Engine.Coerce(args[2], "datetime") - (DateTime)Engine.Coerce(args[1], "datetime");
            switch ((string)args[0])
            {
                case "second": case "ss": case "s": return (long)span.TotalSeconds;
                case "minute": case "mi": case "n": return (long)span.TotalMinutes;
                case "hour": case "hh": return (long)span.TotalHours;
                case "millisecond": case "ms": return (long)span.TotalMilliseconds;
                default: return (long)span.TotalDays;
            }
        }
    }

    [SQLiteFunction(Name = "CONCAT", Arguments = -1, FuncType = FunctionType.Scalar)]
    class Concat : SQLiteFunction
    {
        public override object Invoke(object[] args) => string.Concat(args.Select(a => a is DBNull ? "" : Convert.ToString(a, CultureInfo.InvariantCulture)));
    }

    #endregion
}
