// Uses the library as a caller would: adds a reminder category, a message sent to a user and one
// sent to the user's parent company, then prints the user's open reminders and the reminder menu.
// Argument: the connection string.
using System.Data;
using TortaVia.NetTrmp.Common.SQLServerDAL;
using Dal = TortaVia.NetTrmp.Notification.SQLServerDAL.Warning;
using Model = TortaVia.NetTrmp.Notification.Model.Warning;

SqlHelper.ConnectionString = args[0];
const string user = "zhangsan", userCompany = "A:B";
string time = DateTime.Now.ToString("HH:mm:ss");

var type = new Model.MessageType { TypeId = Guid.NewGuid(), TypeName = "开班报告提醒", ShowName = "开班报告", Url = "/warning/report", ShowType = 0, AddTime = DateTime.Now };
new Dal.MessageType().Add(type);

var messages = new Dal.MessageInfo();
var toUser = new Model.MessageInfo { MessageId = Guid.NewGuid(), TypeId = type.TypeId, MessageTitle = $"开班报告待提交 (to {user}, {time})", MessageContent = "请提交开班报告", Creator = "admin", AddTime = DateTime.Now };
messages.Add(toUser);
new Dal.Recipients().Add(new Model.Recipients { RecipientsId = Guid.NewGuid(), MessageId = toUser.MessageId, UserId = user, AddTime = DateTime.Now });

var toCompany = new Model.MessageInfo { MessageId = Guid.NewGuid(), TypeId = type.TypeId, MessageTitle = $"开班报告待审核 (to company A, {time})", MessageContent = "请审核开班报告", Creator = "admin", AddTime = DateTime.Now };
messages.Add(toCompany);
new Dal.RecipientCompany().Add(new Model.RecipientCompany { RecipientCompanyId = Guid.NewGuid(), MessageId = toCompany.MessageId, CompanyId = "A", AddTime = DateTime.Now });

Console.WriteLine($"Open reminders of {user} (company {userCompany}):");
foreach (DataRow row in messages.GetMessageInfo(user, userCompany, null).Rows)
    Console.WriteLine($"  {row["Message_Title"]}");
Console.WriteLine("Reminder menu:");
foreach (DataRow row in messages.GetMessageInfoWithNum(user, userCompany).Rows)
    Console.WriteLine($"  {row["Show_Name"]} ({row["Type_Name"]}): {row["count_num"]}");
