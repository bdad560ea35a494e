-- The six tables of the reminder back end. Plain T-SQL, no foreign keys: a delete leaves the rows
-- that refer to it alone.
create table [tdWarn_Type] (
	[Type_ID] uniqueidentifier not null primary key,
	[Type_Code] int,
	[Type_Name] nvarchar(128),
	[Show_Name] nvarchar(56),
	[Url] nvarchar(256),
	[PostBack_Status] int,
	[Show_Type] int,
	[Add_Time] datetime,
	[Update_Time] datetime,
	[Del_Sign] int,
	[Creator] varchar(32)
);

create table [tdWarn_MessageInfo] (
	[Message_ID] uniqueidentifier not null primary key,
	[Proj_ID] uniqueidentifier,
	[Type_ID] uniqueidentifier,
	[Message_Title] nvarchar(56),
	[Message_Content] nvarchar(512),
	[Url] nvarchar(256),
	[Handle_Status] int,
	[Recipient_Type] int,
	[Start_Time] datetime,
	[End_Time] datetime,
	[Finish_Time] datetime,
	[Creator] varchar(32),
	[Add_Time] datetime,
	[Handle_Time] datetime,
	[Cancel_Time] datetime
);

create table [tdWarn_Recipients] (
	[RecipientsId] uniqueidentifier not null primary key,
	[Message_ID] uniqueidentifier,
	[UserID] varchar(32),
	[Add_Time] datetime,
	[Del_Sign] int
);

create table [tdWarn_RecipientCompany] (
	[RecipientCompanyId] uniqueidentifier not null primary key,
	[Message_ID] uniqueidentifier,
	[CompanyID] varchar(32),
	[Add_Time] datetime,
	[Del_Sign] int
);

create table [tdWarn_Myself_Deleteinfo] (
	[DeleteId] uniqueidentifier not null primary key,
	[Message_ID] uniqueidentifier,
	[UserID] varchar(32),
	[Add_Time] datetime
);

create table [tdWarn_PersonalAttention] (
	[PersonalAttentionId] uniqueidentifier not null primary key,
	[Type_ID] uniqueidentifier,
	[UserID] varchar(32),
	[IsAttention] int,
	[Add_Time] datetime
);
