using System.Data.SqlClient;
using SqlServerStandIn;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using TortaVia.NetTrmp.Notification.SQLServerDAL.Warning;
using Xunit;
using Model = TortaVia.NetTrmp.Notification.Model.Warning;

// Starts the SQL Server stand-in in-process once, with the schema script, and points the library at it.
static class StandIn
{
    /// <summary>
    /// Static field initializers run before the static constructor body, so the server is listening
    /// before its Port goes into the connection string.
    /// </summary>
    static readonly TdsServer server = new(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Warning.sql")));

    /// <summary>
    /// The connection string is a static on SqlHelper, so every data class in every test uses this
    /// one server.
    /// </summary>
    static StandIn() => SqlHelper.ConnectionString = $"Data Source=127.0.0.1,{server.Port};User ID=sa;Password=x";

    // Touching the class starts the stand-in.
    public static void Start() { }

    // A fresh user, company or name, so that tests sharing the database don't see each other's rows.
    public static string NewName() => Guid.NewGuid().ToString("N").Substring(0, 12);
}

// Add, change, delete and find on each table, and the rules they rest on.
public class TableTests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so this runs once per test, but the static
    /// constructor still runs only once.
    /// </summary>
    public TableTests() => StandIn.Start();

    [Fact]
    public void MessageType_AddUpdateSearchDelete()
    {
        var types = new MessageType();
        string name = StandIn.NewName();
        var type = new Model.MessageType { TypeId = Guid.NewGuid(), TypeName = "分类" + name, ShowName = "old", Url = "/u", ShowType = 1, Creator = "admin" };
        Assert.True(types.Add(type));
        type.ShowName = "new";
        Assert.True(types.Update(type));
        // The third argument acts as a LIKE pattern: "%"+name matches "分类"+name. The bare name at
        // the next search finds nothing, so no wildcards are added for the caller.
        var found = Assert.Single(types.Search<Model.MessageType>(null, null, "%" + name, null, null, null, 1, null, null, null, "admin", null));
        Assert.Equal((type.TypeId, "分类" + name, "new", 1), (found.TypeId, found.TypeName, found.ShowName, found.ShowType));
        Assert.Empty(types.Search<Model.MessageType>(null, null, name, null, null, null, null, null, null, null, null, null));
        Assert.True(types.Delete(type.TypeId));
        Assert.Empty(types.Search<Model.MessageType>(type.TypeId, null, null, null, null, null, null, null, null, null, null, null));
    }

    [Fact]
    public void MessageInfo_AddUpdateSearchDelete_KeepsNullsAndTimes()
    {
        var messages = new MessageInfo();
        // The exact AddTime equality checked later needs this time, milliseconds included, to come
        // back unchanged through the AddTime filter and the read.
        var added = new DateTime(2026, 3, 5, 8, 30, 15, 120);
        var message = new Model.MessageInfo { MessageId = Guid.NewGuid(), TypeId = Guid.NewGuid(), MessageTitle = "标题", MessageContent = "内容", HandleStatus = 0, RecipientType = 2, Creator = "admin", AddTime = added };
        Assert.True(messages.Add(message));
        message.HandleStatus = 1;
        Assert.True(messages.Update(message));
        // "标%" matches the title "标题" by prefix, and the HandleStatus filter of 1 only matches
        // after the update.
        var found = Assert.Single(messages.Search<Model.MessageInfo>(null, null, message.TypeId, "标%", null, null, 1, null, null, null, null, null, added, null, null, null));
        Assert.Equal((message.MessageId, "内容", 1, 2, added), (found.MessageId, found.MessageContent, found.HandleStatus, found.RecipientType, found.AddTime));
        // Properties left unset must read back as null, not as empty strings or default times.
        Assert.Null(found.ProjId);
        Assert.Null(found.Url);
        Assert.Null(found.FinishTime);
        Assert.True(messages.Delete(message.MessageId));
        Assert.Empty(messages.Search<Model.MessageInfo>(message.MessageId, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null));
    }

    [Fact]
    public void Recipients_AddUpdateSearchDelete_AndDeleteByMessageForOneOrAll()
    {
        var recipients = new Recipients();
        Guid message = Guid.NewGuid();
        var rows = new[] { "u1", "u2", "u3" }.Select(u => new Model.Recipients { RecipientsId = Guid.NewGuid(), MessageId = message, UserId = u }).ToArray();
        Assert.All(rows, r => Assert.True(recipients.Add(r)));
        rows[2].DelSign = 1;
        Assert.True(recipients.Update(rows[2]));
        // Only rows[2] had DelSign set to 1, so the DelSign filter returns u3 alone.
        Assert.Equal("u3", Assert.Single(recipients.Search<Model.Recipients>(null, message, null, null, 1, null)).UserId);
        Assert.True(recipients.Delete(rows[2].RecipientsId));

        // With a user id, only that user's row for the message goes, which leaves u2.
        Assert.True(recipients.DeleteByMessageID(message, "u1"));
        Assert.Equal("u2", Assert.Single(recipients.Search<Model.Recipients>(null, message, null, null, null, null)).UserId);
        Assert.True(recipients.Add(rows[0]));
        // A whitespace user id removes every row of the message; here those are u1, added again,
        // and u2.
        Assert.True(recipients.DeleteByMessageID(message, " "));
        Assert.Empty(recipients.Search<Model.Recipients>(null, message, null, null, null, null));
        // By now the message has no rows, and the call answers false.
        Assert.False(recipients.DeleteByMessageID(message, null));
    }

    [Fact]
    public void RecipientCompany_AddUpdateSearchDelete_AndDeleteByMessage()
    {
        var companies = new RecipientCompany();
        Guid message = Guid.NewGuid();
        var rows = new[] { "A", "B", "C" }.Select(c => new Model.RecipientCompany { RecipientCompanyId = Guid.NewGuid(), MessageId = message, CompanyId = c }).ToArray();
        Assert.All(rows, r => Assert.True(companies.Add(r)));
        rows[0].CompanyId = "A:B";
        Assert.True(companies.Update(rows[0]));
        // The pattern "A:%" matches only the row updated to "A:B", not "B" or "C".
        Assert.Equal(rows[0].RecipientCompanyId, Assert.Single(companies.Search<Model.RecipientCompany>(null, message, "A:%", null, null, null)).RecipientCompanyId);
        Assert.True(companies.Delete(rows[1].RecipientCompanyId));
        Assert.True(companies.DeleteByMessage(message));
        Assert.Empty(companies.Search<Model.RecipientCompany>(null, message, null, null, null, null));
        // A second delete by message finds no rows and answers false.
        Assert.False(companies.DeleteByMessage(message));
    }

    [Fact]
    public void MyselfDeleteInfo_AddUpdateSearchDelete_AndDeleteByMessage()
    {
        var deletions = new MyselfDeleteInfo();
        Guid message = Guid.NewGuid();
        var rows = new[] { "u1", "u2", "u3" }.Select(u => new Model.MyselfDeleteInfo { DeleteId = Guid.NewGuid(), MessageId = message, UserId = u }).ToArray();
        Assert.All(rows, r => Assert.True(deletions.Add(r)));
        rows[0].UserId = "u9";
        Assert.True(deletions.Update(rows[0]));
        Assert.Equal(rows[0].DeleteId, Assert.Single(deletions.Search<Model.MyselfDeleteInfo>(null, message, "u9", null, null)).DeleteId);
        Assert.True(deletions.Delete(rows[1].DeleteId));
        Assert.True(deletions.DeleteByMessageID(message));
        Assert.Empty(deletions.Search<Model.MyselfDeleteInfo>(null, message, null, null, null));
    }

    [Fact]
    public void PersonalAttention_AddUpdateSearchDelete()
    {
        var attentions = new PersonalAttention();
        var row = new Model.PersonalAttention { PersonalAttentionId = Guid.NewGuid(), TypeId = Guid.NewGuid(), UserId = StandIn.NewName(), IsAttention = 0 };
        Assert.True(attentions.Add(row));
        row.IsAttention = 1;
        Assert.True(attentions.Update(row));
        var found = Assert.Single(attentions.Search<Model.PersonalAttention>(null, row.TypeId, row.UserId, 1, null, null));
        Assert.Equal((row.PersonalAttentionId, 1), (found.PersonalAttentionId, found.IsAttention));
        // AddTime was never set, and it reads back as null.
        Assert.Null(found.AddTime);
        Assert.True(attentions.Delete(row.PersonalAttentionId));
        Assert.Empty(attentions.Search<Model.PersonalAttention>(null, row.TypeId, null, null, null, null));
    }

    [Fact]
    public void Search_WithPageInfo_ReturnsOnePageAndTheTotalCount()
    {
        var types = new MessageType();
        string name = StandIn.NewName();
        // The Add results are not checked; this loop only seeds five rows with codes 1 to 5.
        for (int code = 1; code <= 5; code++)
            types.Add(new Model.MessageType { TypeId = Guid.NewGuid(), TypeCode = code, TypeName = name, Url = "/u" });
        // The codes sorted descending are 5,4,3,2,1. With pages of 2, page 1 is 5,4 and page 2 is
        // 3,2, so PageIndex counts from 1.
        var page = new PageInfo { PageIndex = 2, PageSize = 2, OrderBy = "Type_Code desc" };
        var found = types.Search<Model.MessageType>(null, null, name, null, null, null, null, null, null, null, null, page);
        Assert.Equal(new int?[] { 3, 2 }, found.Select(t => t.TypeCode));
        // The search writes TotalCount back into the PageInfo it was given. It counts all 5
        // matches, not just the 2 on the page.
        Assert.Equal(5, page.TotalCount);
    }

    [Fact]
    public void UpdateAndDelete_OfAnAbsentId_AnswerFalse()
    {
        // An update or delete that touches no row answers false rather than throwing.
        Assert.False(new MessageType().Update(new Model.MessageType { TypeId = Guid.NewGuid(), TypeName = "x", Url = "/u" }));
        Assert.False(new MessageInfo().Delete(Guid.NewGuid()));
        Assert.False(new PersonalAttention().Delete(Guid.NewGuid()));
    }

    [Fact]
    public void Add_OfADuplicateKey_ThrowsSqlException_AndTheNextCallStillWorks()
    {
        var recipients = new Recipients();
        var row = new Model.Recipients { RecipientsId = Guid.NewGuid(), MessageId = Guid.NewGuid(), UserId = "u1" };
        Assert.True(recipients.Add(row));
        // Adding the same RecipientsId again raises SqlException. The following search shows that
        // later calls still run and that only one row exists.
        Assert.Throws<SqlException>(() => recipients.Add(row));
        Assert.Single(recipients.Search<Model.Recipients>(row.RecipientsId, null, null, null, null, null));
    }
}
