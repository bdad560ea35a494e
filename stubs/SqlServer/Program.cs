// A stand-in for SQL Server, for machines without it: serves one SQLite database made from a
// schema script to System.Data.SqlClient. Start: dotnet run --project stubs/SqlServer -- PORT SCHEMA.sql
using var server = new SqlServerStandIn.TdsServer(File.ReadAllText(args[1]), int.Parse(args[0]));
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port}");
Thread.Sleep(Timeout.Infinite);
