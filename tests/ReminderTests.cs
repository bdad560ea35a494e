/*
 * Each test writes messages, recipient rows and categories through the data access classes, then
 * reads the user's open reminders or the reminder menu and compares titles or counts.
 */
using System.Data;
using TortaVia.NetTrmp.Notification.SQLServerDAL.Warning;
using Xunit;
using Model = TortaVia.NetTrmp.Notification.Model.Warning;

// A user's open reminders and the reminder menu, and the rules they rest on.
public class ReminderTests
{
    readonly MessageInfo messages = new();
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own user, company and
    /// default category.
    /// </summary>
    readonly string user = StandIn.NewName(), company = StandIn.NewName();
    readonly Guid type = Guid.NewGuid();

    /// <summary>
    /// Adds the message first, then a user and a company recipient row when those are given; the
    /// returned id lets a test add rows that point at the message.
    /// </summary>
    Guid Send(string title, string toUser = null, string toCompany = null, DateTime? finish = null, int handleStatus = 0, Guid? typeId = null)
    {
        var message = new Model.MessageInfo { MessageId = Guid.NewGuid(), TypeId = typeId ?? type, MessageTitle = title, MessageContent = title, HandleStatus = handleStatus, FinishTime = finish, Creator = "admin", AddTime = DateTime.Now };
        messages.Add(message);
        if (toUser != null)
            new Recipients().Add(new Model.Recipients { RecipientsId = Guid.NewGuid(), MessageId = message.MessageId, UserId = toUser });
        if (toCompany != null)
            new RecipientCompany().Add(new Model.RecipientCompany { RecipientCompanyId = Guid.NewGuid(), MessageId = message.MessageId, CompanyId = toCompany });
        return message.MessageId;
    }

    string[] Titles(string userCompany, string typeId = null) =>
        messages.GetMessageInfo(user, userCompany, typeId).Rows.Cast<DataRow>().Select(r => (string)r["Message_Title"]).ToArray();

    Guid AddType(string name, int showType)
    {
        var added = new Model.MessageType { TypeId = Guid.NewGuid(), TypeName = name, ShowName = "开班", Url = "/report", ShowType = showType };
        new MessageType().Add(added);
        return added.TypeId;
    }

    [Fact]
    public void GetMessageInfo_ReturnsTheUsersOpenReminders()
    {
        Send("提醒", toUser: user);
        Assert.Equal(new[] { "提醒" }, Titles(company));
    }

    [Fact]
    public void GetMessageInfo_Recipients_UserCompanyAndParentCompany_LessCompanyMessagesDeletedForSelf()
    {
        // The user's company is a child of company, joined with a colon, so company counts as its
        // parent.
        string userCompany = company + ":B";
        Send("1 to the user", toUser: user);
        Send("2 to the exact company", toCompany: userCompany);
        Send("3 to the parent company", toCompany: company);
        Send("4 to a child company", toCompany: userCompany + ":C");
        // This is company without its last character: a prefix of the user's company id that isn't
        // a parent, so the message is expected to stay out.
        Send("4 to a company whose id only begins the user's", toCompany: company[..^1]);
        Send("5 to another user", toUser: "someone");
        Send("6 to the user and the company", toUser: user, toCompany: company);
        Guid deletedCompanyWide = Send("7 to the company, deleted for self", toCompany: company);
        Guid deletedDirect = Send("8 to the user, deleted for self", toUser: user);
        foreach (Guid message in new[] { deletedCompanyWide, deletedDirect })
            new MyselfDeleteInfo().Add(new Model.MyselfDeleteInfo { DeleteId = Guid.NewGuid(), MessageId = message, UserId = user });
        // Message 7 reached the user through the company and is removed by the user's delete row;
        // message 8 came to the user directly and stays despite one.
        Assert.Equal(new[] { "1 to the user", "2 to the exact company", "3 to the parent company", "6 to the user and the company", "8 to the user, deleted for self" }, Titles(userCompany));
    }

    [Fact]
    public void GetMessageInfo_LeavesOutFinishedAndHandledMessages()
    {
        Send("a open", toUser: user);
        Send("b finishes tomorrow", toUser: user, finish: DateTime.Now.AddDays(1));
        Send("c finished", toUser: user, finish: DateTime.Now.AddMinutes(-1));
        Send("d handled", toUser: user, handleStatus: 1);
        Send("e status 2", toUser: user, handleStatus: 2);
        // A past finish time or handle status 1 hides a message; a future finish time and status 2
        // don't.
        Assert.Equal(new[] { "a open", "b finishes tomorrow", "e status 2" }, Titles(company));
    }

    [Fact]
    public void GetMessageInfo_OfOneCategory_OrOfAllWhenTheCategoryIsBlank()
    {
        Guid other = Guid.NewGuid();
        Send("a", toUser: user);
        Send("b", toUser: user, typeId: other);
        // The id is upper-cased to check that the category matches in any letter case.
        Assert.Equal(new[] { "b" }, Titles(company, other.ToString().ToUpperInvariant()));
        // A blank category id lists every category; Order is there because the row order isn't
        // checked.
        Assert.Equal(new[] { "a", "b" }, Titles(company, " ").Order());
    }

    [Fact]
    public void GetMessageInfoWithNum_CountsTheOpenRemindersOfTheReportCategory()
    {
        Guid report = AddType("开班报告提醒", 0);
        Send("to the user", toUser: user, typeId: report);
        Send("to the company", toCompany: company, typeId: report);
        Send("finished", toUser: user, finish: DateTime.Now.AddDays(-1), typeId: report);
        var row = Assert.Single(messages.GetMessageInfoWithNum(user, company).Rows.Cast<DataRow>());
        // The finished message isn't counted, so the user's and the company's messages give 2.
        Assert.Equal((report, "开班报告提醒", 2), ((Guid)row["type_id"], (string)row["Type_Name"], (int)row["count_num"]));
    }

    [Fact]
    public void GetMessageInfoWithNum_LeavesOutOtherCategoriesAndHiddenOnes()
    {
        Send("other name", toUser: user, typeId: AddType("其他提醒", 0));
        // The right name but ShowType 1, next to a category with another name: neither appears in
        // the menu.
        Send("not shown", toUser: user, typeId: AddType("开班报告提醒", 1));
        Assert.Equal(0, messages.GetMessageInfoWithNum(user, company).Rows.Count);
    }
}
