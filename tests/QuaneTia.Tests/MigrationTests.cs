/*
 * Replays EF Core migration operations against an in-memory model of tables and their named keys,
 * indexes and foreign keys, failing on any step the model would refuse. Apply dispatches each
 * operation; Add and Drop keep the named entries, and Columns returns a table's live column set,
 * so changes made through it update the model. xUnit builds a fresh instance for each test, so
 * both facts start from an empty model. One fact runs every migration up and checks the result
 * against the model snapshot, then runs them all down. The other runs only the first migration up
 * and down.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using QuaneTia.Migrations;
using Xunit;

namespace QuaneTia.Tests;

// Replays the migrations' operations on an empty database kept as lists of tables, columns and named
// keys/indexes, refusing what SQL Server would refuse there. Operations need no connection.
public class MigrationTests
{
    /// <summary>
    /// Table name to its column names.
    /// </summary>
    readonly Dictionary<string, HashSet<string>> tables = new();
    // (table, key/index/foreign key name) -> its columns and, for a foreign key, the principal table and
    // whether deleting there cascades
    readonly Dictionary<(string, string), (string[] Columns, string? Principal, bool Cascade)> named = new();

    /// <summary>
    /// Static, so the assembly is scanned once and shared by both facts.
    /// </summary>
    static readonly Type[] Types = LoadableTypes();

    static Type[] LoadableTypes()
    {
        // Types that fail to load appear as nulls in the exception's array, and OfType drops them.
        try { return typeof(AppDbContextMigration).Assembly.GetTypes(); }
        catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>().ToArray(); } // WPF types don't load here
    }

    HashSet<string> Columns(string table)
    {
        Assert.True(tables.ContainsKey(table), "no table " + table);
        return tables[table];
    }

    void Add(string table, string name, string[] columns, string? principal = null, bool cascade = false)
    {
        // Every listed column must already exist on the table.
        Assert.Subset(Columns(table), columns.ToHashSet());
        Assert.True(principal == null || tables.ContainsKey(principal), "no table " + principal);
        // The same name may appear on different tables but not twice on one table.
        Assert.True(named.TryAdd((table, name), (columns, principal, cascade)), name + " exists");
        // SQL Server refuses a cascading key after which a delete reaches some table by two paths
        if (cascade)
            foreach (var from in tables.Keys)
                Assert.True(tables.Keys.All(to => CascadePaths(from, to) < 2), $"{name}: multiple cascade paths from {from}");
    }

    /// <summary>
    /// Counts cascade chains by summing, over each cascading key whose principal is from, the paths
    /// from that key's table. For example, if A cascades to B and C and both cascade to D, then
    /// CascadePaths(A, D) = 1 + 1 = 2.
    /// </summary>
    int CascadePaths(string from, string to) => from == to ? 1
        : named.Where(n => n.Value.Cascade && n.Value.Principal == from).Sum(n => CascadePaths(n.Key.Item1, to));

    void Drop(string table, string name) => Assert.True(named.Remove((table, name)), $"no {name} on {table}");

    void Apply(MigrationOperation op)
    {
        switch (op)
        {
            case CreateTableOperation t:
                // The table is registered before its keys, so their column checks and a
                // self-referencing foreign key find it.
                Assert.True(tables.TryAdd(t.Name, t.Columns.Select(c => c.Name).ToHashSet()), t.Name + " exists");
                if (t.PrimaryKey != null) Add(t.Name, t.PrimaryKey.Name, t.PrimaryKey.Columns);
                foreach (var u in t.UniqueConstraints) Add(t.Name, u.Name, u.Columns);
                foreach (var f in t.ForeignKeys) Add(t.Name, f.Name, f.Columns, f.PrincipalTable, f.OnDelete == ReferentialAction.Cascade);
                break;
            case DropTableOperation t:
                // A table still referenced by another table's foreign key cannot be dropped, but
                // its own self-references go with it.
                Assert.DoesNotContain(named, n => n.Value.Principal == t.Name && n.Key.Item1 != t.Name);
                Assert.True(tables.Remove(t.Name), "no table " + t.Name);
                // ToList copies the keys so entries can be removed while iterating.
                foreach (var k in named.Keys.Where(k => k.Item1 == t.Name).ToList()) named.Remove(k);
                break;
            case AddColumnOperation c: Assert.True(Columns(c.Table).Add(c.Name), c.Name + " exists"); break;
            // Only the column's existence is checked; its type is not modelled.
            case AlterColumnOperation c: Assert.Contains(c.Name, Columns(c.Table)); break;
            // Fails if the old name is missing or the new name is already taken.
            case RenameColumnOperation c: Assert.True(Columns(c.Table).Remove(c.Name) && Columns(c.Table).Add(c.NewName)); break;
            case DropColumnOperation c:
                // Keys and indexes that use the column must be dropped first.
                Assert.DoesNotContain(named, n => n.Key.Item1 == c.Table && n.Value.Columns.Contains(c.Name));
                Assert.True(Columns(c.Table).Remove(c.Name), "no column " + c.Name);
                break;
            case CreateIndexOperation i: Add(i.Table, i.Name, i.Columns); break;
            case AddForeignKeyOperation f: Add(f.Table, f.Name, f.Columns, f.PrincipalTable, f.OnDelete == ReferentialAction.Cascade); break;
            case DropIndexOperation i: Drop(i.Table!, i.Name); break;
            case DropForeignKeyOperation f: Drop(f.Table, f.Name); break;
            case SqlOperation s:
                // A data step names what must exist when it runs: "[T] a" makes a an alias of table T,
                // "a.[c]" is a column of a's table and a bare "[c]" a column of a table the step names.
                var alias = new Dictionary<string, string>();
                // For example, "[Orders] o" maps o to Orders, while a table with no following word
                // maps the empty string.
                foreach (Match m in Regex.Matches(s.Sql, @"\[(\w+)\] ?(\w*)"))
                    if (tables.ContainsKey(m.Groups[1].Value)) alias[m.Groups[2].Value] = m.Groups[1].Value;
                // Bracketed table names are skipped. For example, "o.[Total]" requires Total on
                // Orders.
                foreach (Match m in Regex.Matches(s.Sql, @"(?:(\w+)\.)?\[(\w+)\]"))
                    if (!tables.ContainsKey(m.Groups[2].Value))
                        Assert.True(m.Groups[1].Success ? Columns(alias[m.Groups[1].Value]).Contains(m.Groups[2].Value)
                            : alias.Values.Any(a => tables[a].Contains(m.Groups[2].Value)), "no column " + m.Value);
                break;
            // Any unhandled operation type fails the test, so new kinds cannot pass unchecked.
            default: Assert.Fail("not replayed: " + op.GetType().Name); break;
        }
    }

    [Fact]
    public void MigrationsInIdOrderBuildTheSnapshotSchemaOnAnEmptyDatabaseAndDownsUndoThem()
    {
        // Migrations are found by their MigrationAttribute and ordered by Id with ordinal
        // comparison.
        var chain = Types.Select(t => (t, t.GetCustomAttribute<MigrationAttribute>()?.Id)).Where(m => m.Id != null)
            .OrderBy(m => m.Id, StringComparer.Ordinal).Select(m => (Migration)Activator.CreateInstance(m.t)!).ToList();
        // Adding a migration requires updating this count.
        Assert.Equal(13, chain.Count);
        foreach (var op in chain.SelectMany(m => m.UpOperations)) Apply(op);

        var snapshot = (ModelSnapshot)Activator.CreateInstance(Types.Single(t => t.IsSubclassOf(typeof(ModelSnapshot))))!;
        // Columns are compared as sorted sequences, so column order does not matter.
        var expected = snapshot.Model.GetEntityTypes().ToDictionary(e => e.GetTableName()!,
            e => e.GetProperties().Select(p => p.GetColumnName()).ToHashSet());
        Assert.Equal(expected.Keys.Order(), tables.Keys.Order());
        foreach (var (table, columns) in expected) Assert.Equal(columns.Order(), tables[table].Order());

        // Migrations are undone newest first, with each one's down operations run in their listed
        // order.
        foreach (var op in Enumerable.Reverse(chain).SelectMany(m => m.DownOperations)) Apply(op);
        Assert.Empty(tables);
    }

    [Fact]
    public void FirstMigrationDownDropsExactlyWhatItsUpCreates()
    {
        var first = new AppDbContextMigration();
        foreach (var op in first.UpOperations) Apply(op);
        Assert.Equal(31, tables.Count);
        // Checked before applying, so the first migration's down may contain only table drops.
        foreach (var op in first.DownOperations) Assert.IsType<DropTableOperation>(op);
        foreach (var op in first.DownOperations) Apply(op);
        Assert.Empty(tables);
    }
}
