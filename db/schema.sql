-- EVVIBEX schema (SQL Server, T-SQL). Tables the back end reads and writes.

CREATE TABLE [dbo].[APGoodsDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [GoodsId] varchar(11) NULL,
  [PackId] varchar(11) NULL,
  [IsSettle] char(1) NULL,
  [jiesje] decimal(14,2) NULL,
  [Num] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [Amount] decimal(14,2) NULL,
  [Taxprice] decimal(14,6) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [RetailP] decimal(14,6) NULL,
  [RetailAmt] decimal(14,2) NULL,
  [Rate] decimal(14,2) NULL,
  [PTaxAmount] decimal(14,2) NULL,
  [SouBillNo] int NULL,
  [SouBillSn] int NULL,
  [SouRuleId] varchar(16) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_APGoodsDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[APGoodsMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [PayOrgId] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [RfId] varchar(11) NULL,
  [RfType] varchar(1) NULL,
  [IsSettle] char(1) NULL,
  [jiesje] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [RetailAmt] decimal(14,2) NULL,
  [Summaries] nvarchar(256) NULL,
  [SaleManId] varchar(11) NULL,
  [PTaxAmount] decimal(14,2) NULL,
  [K_IsApplyP] char(1) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_APGoodsMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[billcode] (
  [ruleid] varchar(16) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [RecNum] int NULL,
  CONSTRAINT [PK_billcode] PRIMARY KEY ([ruleid], [EntId])
)
GO

CREATE TABLE [dbo].[BusinessDoc] (
  [EntId] varchar(11) NOT NULL,
  [BusinessId] varchar(11) NOT NULL,
  [BusinessCode] varchar(20) NULL,
  [BusinessName] nvarchar(120) NULL,
  [Is_Supp] char(1) NULL,
  CONSTRAINT [PK_BusinessDoc] PRIMARY KEY ([EntId], [BusinessId])
)
GO

CREATE TABLE [dbo].[CM_Org] (
  [OrgId] varchar(32) NOT NULL,
  [ParentOrgId] varchar(32) NULL,
  [OrgCode] varchar(20) NULL,
  [OrgName] nvarchar(100) NULL,
  [FullCode] varchar(100) NULL,
  [FullName] nvarchar(200) NULL,
  [UserId] varchar(32) NULL,
  CONSTRAINT [PK_CM_Org] PRIMARY KEY ([OrgId])
)
GO

CREATE TABLE [dbo].[CM_OrgRole] (
  [OrgRoleId] varchar(32) NOT NULL,
  [OrgId] varchar(32) NULL,
  [RoleId] varchar(32) NULL,
  CONSTRAINT [PK_CM_OrgRole] PRIMARY KEY ([OrgRoleId])
)
GO

CREATE TABLE [dbo].[CM_Permission] (
  [ModuleId] varchar(32) NOT NULL,
  [ParentModuleId] varchar(32) NULL,
  [ModuleCode] varchar(50) NULL,
  CONSTRAINT [PK_CM_Permission] PRIMARY KEY ([ModuleId])
)
GO

CREATE TABLE [dbo].[CM_Role] (
  [RoleId] varchar(32) NOT NULL,
  [RoleCode] varchar(20) NULL,
  [RoleName] nvarchar(50) NULL,
  CONSTRAINT [PK_CM_Role] PRIMARY KEY ([RoleId])
)
GO

CREATE TABLE [dbo].[CM_User] (
  [UserId] varchar(32) NOT NULL,
  [OrgId] varchar(32) NULL,
  [LoginName] nvarchar(50) NULL,
  [UserName] nvarchar(50) NULL,
  [IsActive] varchar(1) NULL,
  CONSTRAINT [PK_CM_User] PRIMARY KEY ([UserId])
)
GO

CREATE TABLE [dbo].[ContactDoc] (
  [ContactId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BusinessId] varchar(11) NULL,
  [GroupId] varchar(11) NULL,
  [ContactCode] varchar(20) NULL,
  [Contact] nvarchar(50) NULL,
  [Logogram] nvarchar(50) NULL,
  [IdCard] nvarchar(50) NULL,
  [Telephone] varchar(20) NULL,
  [Fax] nvarchar(50) NULL,
  [Mobile] varchar(20) NULL,
  [Address] nvarchar(max) NULL,
  [PostCode] varchar(20) NULL,
  [Email] nvarchar(50) NULL,
  [Birthday] varchar(10) NULL,
  [Gender] char(1) NULL,
  [BgDesc] nvarchar(max) NULL,
  [Favorite] nvarchar(50) NULL,
  [Skill] nvarchar(50) NULL,
  [jiaszh] nvarchar(50) NULL,
  [shenlrq] varchar(10) NULL,
  [jshzhyxrq] varchar(10) NULL,
  [zhjcx] nvarchar(50) NULL,
  [xylevel] nvarchar(50) NULL,
  [koul] decimal(14,2) NULL,
  [isyw] char(1) NULL,
  [ishy] char(1) NULL,
  [LevelId] varchar(11) NULL,
  [IsFreeze] char(1) NULL,
  [islsgk] char(1) NULL,
  [isfwdx] char(1) NULL,
  [DirectorId] varchar(11) NULL,
  [Positions] nvarchar(50) NULL,
  [islxr] char(1) NULL,
  [quanzh] nvarchar(50) NULL,
  [jiechms] nvarchar(50) NULL,
  [gerfx] nvarchar(50) NULL,
  [Beactive] char(1) NULL,
  [DocLevId] int NULL,
  [CreaterId] varchar(11) NULL,
  [CreaterInfo] nvarchar(max) NULL,
  [Remark] nvarchar(max) NULL,
  [LastModifyTime] varchar(19) NULL,
  [CreateTime] varchar(19) NULL,
  [DelTime] varchar(19) NULL,
  [ExpAutOrg] nvarchar(50) NULL,
  [ResAutOrg] nvarchar(50) NULL,
  [DelUserID] varchar(11) NULL,
  [Sources] nvarchar(50) NULL,
  [Period] int NULL,
  [IsValid] char(1) NULL,
  [businType] nvarchar(50) NULL,
  [ForeignName] nvarchar(120) NULL,
  [ShortName] nvarchar(120) NULL,
  [ConsCert] nvarchar(50) NULL,
  [ConsCertDate] varchar(10) NULL,
  [ConsManDate] varchar(10) NULL,
  [ConType] int NULL,
  [ConScope] nvarchar(50) NULL,
  [AttachId] varchar(11) NULL,
  [QQ] nvarchar(50) NULL,
  [FetionAdd] nvarchar(50) NULL,
  [credulity] nvarchar(50) NULL,
  [MicroInfo] nvarchar(max) NULL,
  [ConsManNo] varchar(20) NULL,
  [BbsUserId] varchar(11) NULL,
  [ShopId] int NULL,
  [FocusMicNo] varchar(64) NULL,
  [UserId] varchar(11) NULL,
  [IsCrm] char(1) NULL,
  [IsStudent] char(1) NULL,
  [IsPatients] char(1) NULL,
  [FirstOrder] nvarchar(50) NULL,
  [IsPickUpMan] char(1) NULL,
  [SyncId] varchar(11) NULL,
  [AgeFrom] int NULL,
  [AgeTo] int NULL,
  [IsReceMan] char(1) NULL,
  [IntrodId] varchar(11) NULL,
  [ServManId] varchar(11) NULL,
  [YearBirth] int NULL,
  [SaleManId] varchar(11) NULL,
  [CusNatId] varchar(11) NULL,
  [CusSubId] varchar(11) NULL,
  [IsSaleDelegate] char(1) NULL,
  [IsRegister] char(1) NULL,
  [K_JsType] int NULL,
  [AgDays] int NULL,
  CONSTRAINT [PK_ContactDoc] PRIMARY KEY ([EntId], [ContactId])
)
GO

CREATE TABLE [dbo].[DeptDoc] (
  [DEPTID] varchar(11) NOT NULL,
  [ORGID] varchar(11) NULL,
  [CATCODE] varchar(20) NULL,
  [DEPTCODE] varchar(20) NULL,
  [DEPARTMENT] nvarchar(50) NULL,
  [FOREIGNNAME] nvarchar(120) NULL,
  [LOGOGRAM] nvarchar(50) NULL,
  [TEMPLETID] varchar(11) NULL,
  [DEPTINFO] nvarchar(max) NULL,
  [DUTY] nvarchar(max) NULL,
  [TELEPHONE] nvarchar(50) NULL,
  [FAX] nvarchar(50) NULL,
  [EMAIL] nvarchar(50) NULL,
  [REMARK] nvarchar(max) NULL,
  [DEPDESC] nvarchar(max) NULL,
  [BEACTIVE] char(1) NULL,
  [LASTMODIFYTIME] varchar(19) NULL,
  [CREATETIME] varchar(19) NULL,
  [DOCLEVID] int NULL,
  [CREATERID] varchar(11) NULL,
  [CREATERINFO] nvarchar(max) NULL,
  [DELTIME] varchar(19) NULL,
  [DELUSERID] varchar(11) NULL,
  [DIRECTORID] varchar(11) NULL,
  [ENTID] varchar(11) NULL,
  [BIANZH] int NULL,
  [DEPTTYPE] nvarchar(50) NULL,
  [SUPERIOR] nvarchar(50) NULL,
  [EXPAUTORG] nvarchar(50) NULL,
  [RESAUTORG] nvarchar(50) NULL,
  [ISPERS] char(1) NULL,
  [CURRENCYID] varchar(11) NULL,
  [ISTGXSSP] char(1) NULL,
  [ISTGFWCP] char(1) NULL,
  [ISOPENMB] char(1) NULL,
  [GPSADD] nvarchar(50) NULL,
  [ING] nvarchar(50) NULL,
  [LAT] nvarchar(50) NULL,
  [SYNCID] varchar(11) NULL,
  [ISDDFOFFICE] char(1) NULL,
  CONSTRAINT [PK_DeptDoc] PRIMARY KEY ([DEPTID])
)
GO

CREATE TABLE [dbo].[EGBALANCE] (
  [GoodsId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [PlacePack] decimal(14,0) NULL,
  [PlaceNum] decimal(14,2) NULL,
  [StorPack] decimal(14,0) NULL,
  [StorNum] decimal(14,2) NULL,
  [StorAmount] decimal(14,2) NULL,
  [Cost] decimal(14,6) NULL,
  [FinNum] decimal(14,2) NULL,
  [FinAmount] decimal(14,2) NULL,
  [StorMax] decimal(14,2) NULL,
  [StorMin] decimal(14,2) NULL,
  [StorFit] decimal(14,2) NULL,
  [oldjs] decimal(14,2) NULL,
  [OldNum] decimal(14,2) NULL,
  [OldAmount] decimal(14,2) NULL,
  [PrePack] decimal(14,0) NULL,
  [PreNum] decimal(14,2) NULL,
  [PreAmount] decimal(14,2) NULL,
  [CarrCost] decimal(14,6) NULL,
  [MaxPurP] decimal(14,6) NULL,
  [MinPurP] decimal(14,6) NULL,
  [LastPurP] decimal(14,6) NULL,
  [FixCost] decimal(14,6) NULL,
  [ProfitRate] decimal(14,2) NULL,
  [FinPack] decimal(14,2) NULL,
  CONSTRAINT [PK_EGBALANCE] PRIMARY KEY ([EntId], [GoodsId])
)
GO

CREATE TABLE [dbo].[formreview] (
  [RuleId] varchar(16) NULL,
  [BillNo] int NULL,
  [EntId] varchar(11) NULL,
  [StaffId] varchar(11) NULL,
  [FlowId] varchar(16) NULL,
  [OrgId] varchar(11) NULL
)
GO

CREATE TABLE [dbo].[GoodsAttr] (
  [GoodsId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [ApprovalNo] nvarchar(240) NULL,
  [ApprovalTo] varchar(10) NULL,
  [WmsMeas] int NULL,
  [StdCode] varchar(30) NULL,
  [FirstSupp] varchar(11) NULL,
  [PurP] decimal(14,6) NULL,
  CONSTRAINT [PK_GoodsAttr] PRIMARY KEY ([EntId], [GoodsId])
)
GO

CREATE TABLE [dbo].[GoodsDoc] (
  [EntId] varchar(11) NOT NULL,
  [GoodsId] varchar(11) NOT NULL,
  [BrandId] varchar(11) NULL,
  [IsNew] varchar(1) NULL,
  [IsFreeze] varchar(1) NULL,
  [IsAbandon] varchar(1) NULL,
  [Beactive] varchar(1) NULL,
  [BarCode] varchar(30) NULL,
  [GoodsCode] varchar(30) NULL,
  [OldCode] varchar(20) NULL,
  [GoodsName] nvarchar(120) NULL,
  [ForeignName] varchar(256) NULL,
  [ShortName] nvarchar(30) NULL,
  [Logogram] varchar(128) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Place] nvarchar(100) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [GoodsDesc] nvarchar(max) NULL,
  [CreateTime] varchar(19) NULL,
  [DocLevId] int NULL,
  [CreaterId] varchar(11) NULL,
  [CreaterInfo] varchar(56) NULL,
  [LastModifyTime] varchar(19) NULL,
  [DelUserID] varchar(11) NULL,
  [DelTime] varchar(19) NULL,
  [ExpAutOrg] varchar(max) NULL,
  [ResAutOrg] varchar(max) NULL,
  [BillNo] int NULL,
  [IsPass] varchar(1) NULL,
  [FlagId] varchar(11) NULL,
  [IsCommPass] varchar(1) NULL,
  [SyncId] varchar(11) NULL,
  [ParGoodsId] varchar(11) NULL,
  [IsCombin] varchar(1) NULL,
  [VariId] varchar(11) NULL,
  [CorGoodsId] varchar(20) NULL,
  [BusinessId] varchar(11) NULL,
  [CheckCost] decimal(14,6) NULL,
  [MfcId] varchar(11) NULL,
  [LastStfId] varchar(11) NULL,
  [LastRevTime] varchar(19) NULL,
  [CountryId] varchar(11) NULL,
  [IsImported] varchar(1) NULL,
  [GoodsSpecYJ] nvarchar(100) NULL,
  [K_SpecShaped] varchar(1) NULL,
  CONSTRAINT [PK_GoodsDoc] PRIMARY KEY ([EntId], [GoodsId])
)
GO

CREATE TABLE [dbo].[GORELAT] (
  [EntId] varchar(11) NOT NULL,
  [GoodsId] varchar(11) NOT NULL,
  [OrgId] varchar(11) NOT NULL DEFAULT (''),
  [StorMin] decimal(14,2) NULL,
  CONSTRAINT [PK_GORELAT] PRIMARY KEY ([EntId], [GoodsId], [OrgId])
)
GO

CREATE TABLE [dbo].[GSPINDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [RfBillNo] int NULL,
  CONSTRAINT [PK_GSPINDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[GSPINMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  CONSTRAINT [PK_GSPINMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[GSPNOTACPDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [GoodsId] varchar(11) NULL,
  [Num] decimal(14,2) NULL,
  [unit] nvarchar(20) NULL,
  [Meas] int NULL,
  [AngleId] varchar(11) NULL,
  [BatchCode] nvarchar(20) NULL,
  [ProduceDate] varchar(10) NULL,
  [SterilCode] nvarchar(20) NULL,
  [ValDate] varchar(10) NULL,
  [ArrivalDate] varchar(10) NULL,
  [ApprovalNo] nvarchar(240) NULL,
  [CheckNum] decimal(14,2) NULL,
  [Zhilbz] nvarchar(256) NULL,
  [Zhilwt] nvarchar(256) NULL,
  [AcceptId] varchar(11) NULL,
  [Yansrq] varchar(10) NULL,
  [Remark] nvarchar(256) NULL,
  [OwnerId] varchar(11) NULL,
  CONSTRAINT [PK_GSPNOTACPDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[GSPNOTACPMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [SupplyId] varchar(11) NULL,
  [SalesmanId] varchar(11) NULL,
  [AttnId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [IsEnd] char(1) NULL,
  [RfBillNo] int NULL,
  [RfBillCode] varchar(20) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_GSPNOTACPMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[GspOutDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [GoodsId] varchar(11) NULL,
  [GSPResults] int NULL,
  [AngleId] varchar(11) NULL,
  [Appearance] nvarchar(50) NULL,
  [PackDesc] nvarchar(256) NULL,
  [SecAcceptId] varchar(11) NULL,
  [AcceptDate] varchar(10) NULL,
  [CheckNum] decimal(14,2) NULL,
  [Standard] nvarchar(50) NULL,
  [Situation] nvarchar(50) NULL,
  [Opinion] nvarchar(50) NULL,
  [GroupOp] nvarchar(50) NULL,
  [DeptOp] nvarchar(50) NULL,
  [Factory] nvarchar(50) NULL,
  [ImportRegNo] varchar(20) NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [RfBillCode] varchar(20) NULL,
  [Remark] nvarchar(256) NULL,
  [CheckCode] varchar(20) NULL,
  [PackId] varchar(11) NULL,
  [unit] nvarchar(50) NULL,
  [Meas] int NULL,
  [BaseNum] decimal(14,2) NULL,
  [Num] decimal(14,2) NULL,
  [RfRuleId] varchar(16) NULL,
  [IsUnqa] char(1) NULL,
  [IsRefused] char(1) NULL,
  [OwnerId] varchar(11) NULL,
  [WHOrgId] varchar(11) NULL,
  [WHId] varchar(11) NULL,
  [LocatId] varchar(11) NULL,
  [IsReview] char(1) NULL,
  [IsDone] char(1) NULL,
  [IsDouChk] char(1) NULL,
  CONSTRAINT [PK_GspOutDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[GspOutMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [ClientId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  [AcceptId] varchar(11) NULL,
  [InspectorId] varchar(11) NULL,
  [AttnId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [IsDone] char(1) NULL,
  [IsQADone] char(1) NULL,
  [K_BillCode] varchar(20) NULL,
  [Source] nvarchar(50) NULL,
  CONSTRAINT [PK_GspOutMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[GSRELAT] (
  [GoodsId] varchar(11) NOT NULL,
  [OrgId] varchar(11) NULL,
  [SuppliersId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [ContractCode] varchar(20) NULL,
  [Priority] int NULL,
  [ExPrice] decimal(14,6) NULL,
  [GuRetailP] decimal(14,6) NULL,
  [PurP] decimal(14,6) NULL,
  [PurTaxP] decimal(14,6) NULL,
  [DedRate] decimal(14,2) NULL,
  [IsFreeze] char(1) NULL,
  [Beactive] char(1) NULL,
  [APID] varchar(11) NULL,
  CONSTRAINT [PK_GSRELAT] PRIMARY KEY ([EntId], [GoodsId], [SuppliersId])
)
GO

CREATE TABLE [dbo].[InvoiceBill] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [BillAmt] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [RfBillNo] int NULL,
  [RfBillCode] varchar(20) NULL,
  [Summaries] nvarchar(256) NULL,
  [RfRuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [DeptId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  CONSTRAINT [PK_InvoiceBill] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[InvoiceDT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSn] int NOT NULL,
  [BillSort] int NULL,
  [GoodsId] varchar(11) NULL,
  [PackId] varchar(11) NULL,
  [Meas] int NULL,
  [AngleId] varchar(11) NULL,
  [Num] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [Taxprice] decimal(14,6) NULL,
  [BaseNum] decimal(14,2) NULL,
  [DedRate] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Rate] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [jiesje] decimal(14,2) NULL,
  [IsSettle] char(1) NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [unit] nvarchar(50) NULL,
  CONSTRAINT [PK_InvoiceDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[InvoiceMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [InvoiceCode] varchar(20) NULL,
  [InvoiceRail] varchar(20) NULL,
  [RfId] varchar(11) NULL,
  [RfType] varchar(1) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [caozy] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [IsEnd] varchar(1) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [InvoiceType] nvarchar(20) NULL,
  [BillAmt] decimal(14,2) NULL,
  [IsOut] varchar(1) NULL,
  [PayOrgId] varchar(11) NULL,
  [CurrencyId] varchar(3) NULL,
  [DirectorId] varchar(11) NULL,
  [BillState] int NULL,
  [InvoiceCat] nvarchar(40) NULL,
  [InvoiceHead] nvarchar(120) NULL,
  [TaxNo] nvarchar(30) NULL,
  [SaleInvoSrc] int NULL,
  [InvoiceDate] varchar(10) NULL,
  CONSTRAINT [PK_InvoiceMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[K_ContactSp] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [EntId] varchar(11) NULL,
  [ContactId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [SuppliersId] varchar(11) NULL,
  [MaxPurP] decimal(14,6) NULL,
  [MinPurP] decimal(14,6) NULL,
  [K_LastPrice] decimal(14,6) NULL,
  [PushFlag] char(1) NULL,
  [K_Price] decimal(14,6) NULL,
  [PurP] decimal(14,6) NULL,
  [SaleManId] varchar(11) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  CONSTRAINT [PK_K_ContactSp] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[K_PurFP] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [K_djpjzt] nvarchar(20) NULL,
  CONSTRAINT [PK_K_PurFP] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[mem_RoleRelatePermission] (
  [RoleId] int NULL,
  [PermissionId] int NULL,
  [IsDelete] bit NULL
)
GO

CREATE TABLE [dbo].[OgBalance] (
  [GoodsId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [OwnerId] varchar(11) NOT NULL,
  [PlacePack] decimal(14,0) NULL,
  [PlaceNum] decimal(14,2) NULL,
  [StorPack] decimal(14,0) NULL,
  [StorNum] decimal(14,2) NULL,
  [StorAmount] decimal(14,2) NULL,
  [Cost] decimal(14,6) NULL,
  [FinNum] decimal(14,2) NULL,
  [FinAmount] decimal(14,2) NULL,
  [StorMax] decimal(14,2) NULL,
  [StorMin] decimal(14,2) NULL,
  [StorFit] decimal(14,2) NULL,
  [oldjs] decimal(14,2) NULL,
  [OldNum] decimal(14,2) NULL,
  [OldAmount] decimal(14,2) NULL,
  [PrePack] decimal(14,0) NULL,
  [PreNum] decimal(14,2) NULL,
  [PreAmount] decimal(14,2) NULL,
  [CarrCost] decimal(14,6) NULL,
  [MaxPurP] decimal(14,6) NULL,
  [MinPurP] decimal(14,6) NULL,
  [LastPurP] decimal(14,6) NULL,
  [FixCost] decimal(14,6) NULL,
  [ProfitRate] decimal(14,2) NULL,
  [FinPack] decimal(14,2) NULL,
  CONSTRAINT [PK_OgBalance] PRIMARY KEY ([EntId], [OwnerId], [GoodsId])
)
GO

CREATE TABLE [dbo].[OrgDoc] (
  [ORGID] varchar(11) NOT NULL,
  [ENTID] varchar(11) NOT NULL,
  [CATCODE] varchar(20) NULL,
  [ORGNO] varchar(10) NULL,
  [ORGCODE] varchar(20) NULL,
  [ORGNAME] nvarchar(120) NULL,
  [FOREIGNNAME] nvarchar(120) NULL,
  [LOGOGRAM] nvarchar(50) NULL,
  [DUTY] nvarchar(max) NULL,
  [TEMPLETID] varchar(11) NULL,
  [ADDRESS] nvarchar(max) NULL,
  [POSTCODE] varchar(20) NULL,
  [CONTACT] nvarchar(max) NULL,
  [TELEPHONE] nvarchar(50) NULL,
  [URL] nvarchar(50) NULL,
  [FAX] nvarchar(50) NULL,
  [DOCLEVID] int NULL,
  [CREATERID] varchar(11) NULL,
  [CREATERINFO] nvarchar(max) NULL,
  [CREATETIME] varchar(19) NULL,
  [BEACTIVE] char(1) NULL,
  [LASTMODIFYTIME] varchar(19) NULL,
  [DELTIME] varchar(19) NULL,
  [DELUSERID] varchar(11) NULL,
  [ORGTYPE] varchar(2) NULL,
  [ISBUSINESS] char(1) NULL,
  [EMAIL] nvarchar(50) NULL,
  [DIRECTORID] varchar(11) NULL,
  [LICENSECOUNT] int NULL,
  [COSTORGID] varchar(11) NULL,
  [ATTACHID] varchar(11) NULL,
  [JOINORGID] varchar(11) NULL,
  [ISTALLY] char(1) NULL,
  [ISCOST] char(1) NULL,
  [FINANCEORGID] varchar(11) NULL,
  [CURRENCYID] varchar(11) NULL,
  [COUNTRYID] varchar(11) NULL,
  [ISCORPORATE] char(1) NULL,
  [MANAGEMODE] int NULL,
  [ZONEID] varchar(11) NULL,
  [ISADM] char(1) NULL,
  [EXPAUTORG] nvarchar(50) NULL,
  [RESAUTORG] nvarchar(50) NULL,
  [LEGALREP] nvarchar(50) NULL,
  [IDCARD] nvarchar(50) NULL,
  [ECOTYPE] nvarchar(50) NULL,
  [OPENDATE] varchar(10) NULL,
  [STARTDATE] varchar(10) NULL,
  [ENDDATE] varchar(10) NULL,
  [TAXTYPE] nvarchar(50) NULL,
  [SHAREPER] decimal(14,2) NULL,
  [BUSINESSCONT] nvarchar(50) NULL,
  [ZHXID] varchar(11) NULL,
  [ISORGALONE] char(1) NULL,
  [TAXNO] varchar(20) NULL,
  [SUBBRANCH] nvarchar(50) NULL,
  [BANKACCOUNT] nvarchar(50) NULL,
  [ARRSCHID] varchar(11) NULL,
  [ELECCODE] varchar(20) NULL,
  [INTRODUCE] nvarchar(max) NULL,
  [ROUTEID] int NULL,
  [ROUTEORDER] int NULL,
  [XINDED] decimal(14,2) NULL,
  [XINDTS] int NULL,
  [AREA] decimal(14,2) NULL,
  [RENT] decimal(14,2) NULL,
  [ELECKEYPASS] nvarchar(50) NULL,
  [ELECENTTYPE] int NULL,
  [GPSADD] nvarchar(50) NULL,
  [ING] nvarchar(50) NULL,
  [LAT] nvarchar(50) NULL,
  [SALEVOL] int NULL,
  [ISOWN] char(1) NULL,
  [OWNURL] nvarchar(50) NULL,
  [ISWH] char(1) NULL,
  [WHORGID] varchar(11) NULL,
  [SYNCID] varchar(11) NULL,
  [CITYCODES] nvarchar(50) NULL,
  [ISOTO] char(1) NULL,
  [ISBTB] char(1) NULL,
  [ISONSHOP] char(1) NULL,
  [MAXSTORAMT] decimal(14,2) NULL,
  [ORGCARDID] varchar(11) NULL,
  [K_UserId] varchar(11) NULL,
  CONSTRAINT [PK_OrgDoc] PRIMARY KEY ([ENTID], [ORGID])
)
GO

CREATE TABLE [dbo].[PGPrice] (
  [PackId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [GoodsId] varchar(11) NULL,
  [unit] nvarchar(20) NULL,
  [Meas] int NULL,
  [BarCode] varchar(20) NULL,
  [PurP] decimal(14,6) NULL,
  [PurTaxP] decimal(14,6) NULL,
  [SaleP] decimal(14,6) NULL,
  [SaleTaxP] decimal(14,6) NULL,
  [RetailP] decimal(14,6) NULL,
  [IsBase] char(1) NULL,
  [IsPurPack] char(1) NULL,
  [IsRetPack] char(1) NULL,
  [MemPrice] decimal(14,6) NULL,
  [Length] decimal(14,2) NULL,
  [Wide] decimal(14,2) NULL,
  [High] decimal(14,2) NULL,
  [Bulks] decimal(14,2) NULL,
  [Weight] decimal(14,2) NULL,
  [IsSalePack] char(1) NULL,
  [IsAlwPur] char(1) NULL,
  [IsAlwRet] char(1) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [IsInPack] char(1) NULL,
  [IsWmsPack] char(1) NULL,
  [LastModifyTime] varchar(19) NULL,
  [Beactive] char(1) NULL,
  [ZYPackId] varchar(11) NULL,
  CONSTRAINT [PK_PGPrice] PRIMARY KEY ([EntId], [PackId])
)
GO

CREATE TABLE [dbo].[PlanBillDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [RfBillNo] int NULL,
  [TaxAmount] decimal(14,2) NULL,
  [PTaxAmount] decimal(14,2) NULL,
  [PayDDate] varchar(10) NULL,
  [IsSettle] char(1) NULL,
  [jiesje] decimal(14,2) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_PlanBillDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PlanGoodsDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [TaxAmount] decimal(14,2) NULL,
  [PTaxAmount] decimal(14,2) NULL,
  [PayDDate] varchar(10) NULL,
  [IsSettle] char(1) NULL,
  [jiesje] decimal(14,2) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_PlanGoodsDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PlanMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [PayOrgId] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [RfId] varchar(11) NULL,
  [RfType] varchar(1) NULL,
  [PTaxAmount] decimal(14,2) NULL,
  [PayDdate] varchar(10) NULL,
  [PlanPayType] int NULL,
  [IsEnd] char(1) NULL,
  [IsSettle] char(1) NULL,
  [jiesje] decimal(14,2) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [BillState] int NULL,
  [PayType] nvarchar(20) NULL,
  [K_IsXTBill] char(1) NULL,
  [K_ContactId] varchar(11) NULL,
  [Subbranch] nvarchar(50) NULL,
  [BankAccount] nvarchar(50) NULL,
  CONSTRAINT [PK_PlanMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[PurInDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [GoodsId] varchar(11) NULL,
  [Unit] nvarchar(20) NULL,
  [Num] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [IsInvoice] char(1) NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_PurInDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PurInMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [IsVat] char(1) NULL,
  [SuppliersId] varchar(11) NULL,
  [Address] nvarchar(256) NULL,
  [AccptId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  [Caozy] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [ContractCode] varchar(20) NULL,
  [Invoice] nvarchar(50) NULL,
  [Delivery] nvarchar(50) NULL,
  [PayType] nvarchar(20) NULL,
  [OlderNo] varchar(20) NULL,
  [Amount] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [RetailAmt] decimal(14,2) NULL,
  [CostAmt] decimal(14,2) NULL,
  [Profit] decimal(14,2) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [PayOrgId] varchar(11) NULL,
  [CurrencyId] varchar(11) NULL,
  [Paijia] decimal(14,6) NULL,
  [DedRate] decimal(14,2) NULL,
  [IsInvoice] char(1) NULL,
  [IsDone] char(1) NULL,
  [CurCode] varchar(20) NULL,
  [OppContId] varchar(11) NULL,
  [IsPrepay] char(1) NULL,
  [PrepayAmt] decimal(14,2) NULL,
  [WareManId] varchar(11) NULL,
  [Isch] char(1) NULL,
  [Ischwc] char(1) NULL,
  [K_DFBillCode] varchar(20) NULL,
  [K_BillCode] varchar(20) NULL,
  [AcceptId] varchar(11) NULL,
  [K_IsLS] char(1) NULL,
  [K_IsTQ] char(1) NULL,
  [K_IsYXD] char(1) NULL,
  [K_ContactId] varchar(11) NULL,
  CONSTRAINT [PK_PurInMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[PurNotesDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  CONSTRAINT [PK_PurNotesDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PurNotesMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [K_BillCode] varchar(20) NULL,
  [OppContId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  CONSTRAINT [PK_PurNotesMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[PurOrderDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [OwnerId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [PackId] varchar(11) NULL,
  [Meas] int NULL,
  [AngleId] varchar(11) NULL,
  [BatchCode] nvarchar(20) NULL,
  [ProduceDate] varchar(10) NULL,
  [ValDate] varchar(10) NULL,
  [BaseNum] decimal(14,2) NULL,
  [Num] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [Taxprice] decimal(14,4) NULL,
  [DedRate] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Rate] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [RetailP] decimal(12,4) NULL,
  [IsFree] varchar(1) NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [ReBillNo] int NULL,
  [ReBillSn] int NULL,
  [Remark] nvarchar(256) NULL,
  [WHOrgId] varchar(11) NULL,
  [IsDone] varchar(1) NULL,
  [BasePrice] decimal(14,6) NULL,
  [BaseTaxprice] decimal(14,4) NULL,
  [RfBillCode] varchar(20) NULL,
  [ReBillCode] varchar(20) NULL,
  [ExecNum] decimal(14,2) NULL,
  [CancelNum] decimal(14,2) NULL,
  [RfRuleId] varchar(16) NULL,
  [ReRuleId] varchar(16) NULL,
  [unit] nvarchar(20) NULL,
  [ContractId] varchar(11) NULL,
  [APID] varchar(11) NULL,
  [SterilCode] nvarchar(20) NULL,
  [K_LastInTaxP] decimal(14,6) NULL,
  [K_Price] decimal(14,6) NULL,
  [K_LastPrice] decimal(14,6) NULL,
  [K_IsBillClose] varchar(1) NULL,
  [K_CloseStaffId] varchar(11) NULL,
  [K_CloseTime] varchar(19) NULL,
  [K_CloseRemark] nvarchar(256) NULL,
  [K_Ispfsale] varchar(1) NULL,
  [K_PFYLSL] decimal(14,2) NULL,
  [K_EntNuM] decimal(14,2) NULL,
  [K_LsNum] decimal(14,2) NULL,
  CONSTRAINT [PK_PurOrderDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PurOrderMT] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [IsVAT] char(1) NULL,
  [ExpectDate] varchar(10) NULL,
  [SuppliersId] varchar(11) NULL,
  [Address] nvarchar(256) NULL,
  [AccptId] varchar(11) NULL,
  [CurrencyId] varchar(3) NULL,
  [SaleManId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [ContractCode] varchar(20) NULL,
  [Delivery] varchar(20) NULL,
  [PayType] nvarchar(20) NULL,
  [OlderNo] varchar(20) NULL,
  [IsEnd] char(1) NULL,
  [IsDone] char(1) NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [PayOrgId] varchar(11) NULL,
  [ReqDate] varchar(10) NULL,
  [BillState] int NULL,
  [OppContId] varchar(11) NULL,
  [IsPrepay] char(1) NULL,
  [PrepayAmt] decimal(14,2) NULL,
  [IsDefray] char(1) NULL,
  [IsSuppOut] char(1) NULL,
  [SuppOutDate] varchar(10) NULL,
  [GoodsGList] nvarchar(256) NULL,
  [K_IsBillClose] char(1) NULL,
  [K_CloseStaffId] varchar(11) NULL,
  [K_CloseTime] varchar(19) NULL,
  [K_CloseRemark] nvarchar(256) NULL,
  [K_AutoTbbl] decimal(14,2) NULL,
  [K_IsLS] char(1) NULL,
  [K_IsYXD] char(1) NULL,
  [K_yfkye] decimal(14,2) NULL,
  [K_yfye] decimal(14,2) NULL,
  [K_ye] decimal(14,2) NULL,
  [ReBillNo] int NULL,
  [K_ContactId] varchar(11) NULL,
  [source] varchar(50) NULL,
  [K_HsOrgId] varchar(11) NULL,
  [k_isbh] char(1) NULL,
  [k_kdcode] varchar(20) NULL,
  [k_qrdates] varchar(10) NULL,
  [k_xspay] nvarchar(50) NULL,
  [k_pay] decimal(14,2) NULL,
  [k_isdz] char(1) NULL,
  [k_iskd] char(1) NULL,
  [ECShopId] varchar(11) NULL,
  [k_issj] char(1) NULL,
  CONSTRAINT [PK_PurOrderMT] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[PurPlanDT] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [SuppliersId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [PackId] varchar(11) NULL,
  [unit] nvarchar(max) NULL,
  [Meas] int NULL,
  [BaseNum] decimal(14,2) NULL,
  [Num] decimal(14,2) NULL,
  [ExecNum] decimal(14,2) NULL,
  [CancelNum] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [Taxprice] decimal(14,4) NULL,
  [BasePrice] decimal(14,6) NULL,
  [BaseTaxprice] decimal(14,4) NULL,
  [DedRate] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Rate] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [RetailP] decimal(12,4) NULL,
  [RetailAmt] decimal(14,2) NULL,
  [IsFree] char(1) NULL,
  [IsDone] char(1) NULL,
  [Remark] nvarchar(256) NULL,
  [DayTTNum] decimal(14,2) NULL,
  [DaySTNum] decimal(14,2) NULL,
  [DayNTNum] decimal(14,2) NULL,
  [DayHENum] decimal(14,2) NULL,
  [MinTaxPrice] decimal(14,6) NULL,
  [LastTaxPrice] decimal(14,6) NULL,
  [LastSupp] varchar(11) NULL,
  [PlaceNum] decimal(14,2) NULL,
  [PurSuppNum] decimal(14,2) NULL,
  [LackNum] decimal(14,2) NULL,
  [songhts] int NULL,
  [SafeDays] int NULL,
  [PONum] decimal(14,2) NULL,
  [PushFeedbackId] varchar(36) NULL,
  [PushRecordId] varchar(36) NULL,
  CONSTRAINT [PK_PurPlanDT] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[PurPlanMT] (
  [BillNo] int IDENTITY(1,1) NOT NULL,
  [EntId] varchar(11) NULL,
  [BillCode] varchar(20) NULL,
  [RuleId] varchar(16) NULL,
  [Dates] varchar(10) NULL,
  [OnTime] varchar(8) NULL,
  [SysDates] varchar(10) NULL,
  [PurOrgId] varchar(11) NULL,
  [ReceiptMd] int NULL,
  [CentPayMd] int NULL,
  [PayOrgId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  [caozy] varchar(11) NULL,
  [OrgId] varchar(11) NULL,
  [DeptId] varchar(11) NULL,
  [IsEnd] char(1) NULL,
  [PurPlanType] int NULL,
  [PurObj] int NULL,
  [StartDate] varchar(10) NULL,
  [EndDate] varchar(10) NULL,
  [IsDone] char(1) NULL,
  [BillState] int NULL,
  [Summaries] nvarchar(256) NULL,
  [Remark] nvarchar(256) NULL,
  [SuppliersId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [PushFeedbackId] varchar(36) NULL,
  [PushRecordId] varchar(36) NULL,
  [PrepayAmt] decimal(14,2) NULL,
  [IsPrepay] char(1) NULL,
  [OppContId] varchar(11) NULL,
  [K_ContactId] varchar(11) NULL,
  CONSTRAINT [PK_PurPlanMT] PRIMARY KEY ([BillNo])
)
GO

CREATE TABLE [dbo].[settledt] (
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [BillSort] int NULL,
  [OwnerId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [PackId] varchar(11) NULL,
  [Meas] int NULL,
  [AngleId] varchar(11) NULL,
  [BatchCode] nvarchar(20) NULL,
  [ProduceDate] varchar(10) NULL,
  [ValDate] varchar(10) NULL,
  [BaseNum] decimal(14,2) NULL,
  [Num] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [Taxprice] decimal(14,4) NULL,
  [DedRate] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Rate] decimal(14,2) NULL,
  [Tax] decimal(14,2) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [RetailP] decimal(12,4) NULL,
  [IsFree] varchar(1) NULL,
  [RfBillNo] int NULL,
  [RfBillSn] int NULL,
  [ReBillNo] int NULL,
  [ReBillSn] int NULL,
  [Remark] nvarchar(256) NULL,
  [WHOrgId] varchar(11) NULL,
  [IsDone] varchar(1) NULL,
  [BasePrice] decimal(14,6) NULL,
  [BaseTaxprice] decimal(14,4) NULL,
  [RfBillCode] varchar(20) NULL,
  [ReBillCode] varchar(20) NULL,
  [ExecNum] decimal(14,2) NULL,
  [CancelNum] decimal(14,2) NULL,
  [RfRuleId] varchar(16) NULL,
  [ReRuleId] varchar(16) NULL,
  [unit] nvarchar(20) NULL,
  [ContractId] varchar(11) NULL,
  [APID] varchar(11) NULL,
  [SterilCode] nvarchar(20) NULL,
  [K_LastInTaxP] decimal(14,6) NULL,
  [K_Price] decimal(14,6) NULL,
  [K_LastPrice] decimal(14,6) NULL,
  [K_IsBillClose] varchar(1) NULL,
  [K_CloseStaffId] varchar(11) NULL,
  [K_CloseTime] varchar(19) NULL,
  [K_CloseRemark] nvarchar(256) NULL,
  [K_Ispfsale] varchar(1) NULL,
  [K_PFYLSL] decimal(14,2) NULL,
  CONSTRAINT [PK_settledt] PRIMARY KEY ([BillNo], [BillSn], [EntId])
)
GO

CREATE TABLE [dbo].[settlemt] (
  [BillNo] int NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [SaleManId] varchar(11) NULL,
  [RfId] varchar(11) NULL,
  [RfType] varchar(1) NULL,
  CONSTRAINT [PK_settlemt] PRIMARY KEY ([BillNo], [EntId])
)
GO

CREATE TABLE [dbo].[StaffDoc] (
  [STAFFID] varchar(11) NOT NULL,
  [USERID] varchar(11) NULL,
  [ENTID] varchar(11) NOT NULL,
  [ISENTCONT] char(1) NULL,
  [ISORGCONT] char(1) NULL,
  [STAFFCODE] varchar(20) NULL,
  [STAFFNAME] nvarchar(50) NULL,
  [FOREIGNNAME] nvarchar(120) NULL,
  [OLDNAME] nvarchar(120) NULL,
  [LOGOGRAM] nvarchar(50) NULL,
  [BIRTHDAY] varchar(10) NULL,
  [POSITIONS] nvarchar(50) NULL,
  [USERDESC] nvarchar(max) NULL,
  [IMPORTLEVEL] int NULL,
  [MOBILE] nvarchar(50) NULL,
  [TELEPHONE] nvarchar(50) NULL,
  [FAMILYPHONE] nvarchar(50) NULL,
  [EMAIL] nvarchar(50) NULL,
  [IDTYPE] nvarchar(50) NULL,
  [IDCARD] nvarchar(50) NULL,
  [ISSTATION] char(1) NULL,
  [BGDESC] nvarchar(max) NULL,
  [WORKPLACE] nvarchar(max) NULL,
  [FAVORITE] nvarchar(max) NULL,
  [BEACTIVE] char(1) NULL,
  [GENDER] char(1) NULL,
  [ADDRESS] nvarchar(max) NULL,
  [DIPLOMA] nvarchar(50) NULL,
  [NATIVEPLACE] nvarchar(max) NULL,
  [COUNTRY] nvarchar(50) NULL,
  [NATION] nvarchar(50) NULL,
  [FAITH] nvarchar(50) NULL,
  [MARITALSTATUS] nvarchar(50) NULL,
  [CLAN] nvarchar(50) NULL,
  [DOCLEVID] int NULL,
  [CREATERID] varchar(11) NULL,
  [CREATERINFO] nvarchar(max) NULL,
  [CREATETIME] varchar(19) NULL,
  [DELUSERID] varchar(11) NULL,
  [DELTIME] varchar(19) NULL,
  [LASTMODIFYTIME] varchar(19) NULL,
  [ISENTADMIN] char(1) NULL,
  [RUZHRQ] varchar(10) NULL,
  [ZAIZLX] nvarchar(50) NULL,
  [STARTDATE] varchar(10) NULL,
  [ENDDATE] varchar(10) NULL,
  [LIZLX] nvarchar(50) NULL,
  [LIZRQ] varchar(10) NULL,
  [SPECIALITY] nvarchar(max) NULL,
  [DEGREE] nvarchar(50) NULL,
  [XUEXMCH] nvarchar(max) NULL,
  [BIYRQ] varchar(10) NULL,
  [CANJGZRQ] varchar(10) NULL,
  [ISJSY] char(1) NULL,
  [ZHJCX] nvarchar(50) NULL,
  [JIASZH] nvarchar(50) NULL,
  [SHENLRQ] varchar(10) NULL,
  [ATTACHID] varchar(11) NULL,
  [POSTCODE] varchar(20) NULL,
  [YGZT] nvarchar(50) NULL,
  [OLDCODE] varchar(20) NULL,
  [KEYCERT] nvarchar(max) NULL,
  [ISLOGIN] char(1) NULL,
  [EXPAUTORG] nvarchar(50) NULL,
  [RESAUTORG] nvarchar(50) NULL,
  [ISSALEMAN] char(1) NULL,
  [ISPROCURMAN] char(1) NULL,
  [ISWARE] char(1) NULL,
  [ISQA] char(1) NULL,
  [ISPICKERS] char(1) NULL,
  [ISCASHIER] char(1) NULL,
  [ISRETAIL] char(1) NULL,
  [ISADMIN] char(1) NULL,
  [ISALLOCATE] char(1) NULL,
  [EDUCATIONID] varchar(11) NULL,
  [ISDOCTOR] char(1) NULL,
  [ISAUNEWS] char(1) NULL,
  [ISLOCK] char(1) NULL,
  [CERTSERIALNUM] nvarchar(max) NULL,
  [ISDRIVER] char(1) NULL,
  [ISDELIVER] char(1) NULL,
  [ISRECEMAN] char(1) NULL,
  [TELGROUP] nvarchar(max) NULL,
  [ISQADIR] char(1) NULL,
  [TECHTITLE] nvarchar(max) NULL,
  [PRAYEARS] int NULL,
  [VOCQUA] nvarchar(max) NULL,
  [PROGRAMID] varchar(11) NULL,
  [SUPERIORID] varchar(11) NULL,
  [SYNCID] varchar(11) NULL,
  [MANCAT] int NULL,
  CONSTRAINT [PK_StaffDoc] PRIMARY KEY ([ENTID], [STAFFID])
)
GO

CREATE TABLE [dbo].[sup_Account] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [WxOpenId] varchar(64) NULL,
  [AccountName] nvarchar(50) NULL,
  [AccountPassWord] nvarchar(64) NULL,
  [AccountRealName] nvarchar(50) NULL,
  [AccountPhone] varchar(20) NULL,
  [AccountHeadPic] nvarchar(256) NULL,
  [AccountNickName] nvarchar(120) NULL,
  [City] nvarchar(50) NULL,
  [Address] nvarchar(256) NULL,
  [RoleId] int NULL,
  [IsDelete] bit NULL,
  [CreationPerson] int NULL,
  [CreationDate] datetime NULL,
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  [PurStaffId] varchar(11) NULL,
  [LastLoginIp] nvarchar(50) NULL,
  [LastLoginTime] datetime NULL,
  [Sup_OrgId] varchar(11) NULL,
  CONSTRAINT [PK_sup_Account] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_NewGood] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [GoodsCode] int NULL,
  [GoodsName] nvarchar(120) NULL,
  [GoodsSpec] nvarchar(256) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [ApprovalNo] nvarchar(240) NULL,
  [Cnum] int NULL,
  [Price] decimal(14,6) NULL,
  [PurPrice] decimal(14,6) NULL,
  [ActPrice] decimal(14,6) NULL,
  [UserId] int NULL,
  [UserName] nvarchar(50) NULL,
  [CreateDate] datetime NULL,
  [State] bit NULL,
  [SuppliersId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [EntId] varchar(11) NULL,
  [Comment4sup] nvarchar(256) NULL,
  [Comment4pur] nvarchar(256) NULL,
  [LastModifyDate] datetime NULL,
  [LastModifyUser] nvarchar(50) NULL,
  CONSTRAINT [PK_sup_NewGood] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PaidBackMsg] (
  [BillNo] int IDENTITY(1,1) NOT NULL,
  [EntId] varchar(11) NULL,
  [PushAccountId] int NULL,
  [AttachId] varchar(64) NULL,
  [PicName] nvarchar(120) NULL,
  [PicTypeId] varchar(11) NULL,
  [K_OnlyId] varchar(36) NULL,
  [K_ContactId] varchar(11) NULL,
  [IsConfirm] char(1) NULL,
  [ReBillNo] int NULL,
  [PushDate] varchar(10) NULL,
  [PushTime] varchar(8) NULL,
  [CreationPerson] int NULL,
  CONSTRAINT [PK_sup_PaidBackMsg] PRIMARY KEY ([BillNo])
)
GO

CREATE TABLE [dbo].[sup_Permission] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [PermissionName] nvarchar(50) NULL,
  [PermissionUrl] varchar(256) NULL,
  [AuthType] char(1) NULL,
  [ActionType] int NULL,
  [Icon] varchar(64) NULL,
  [ParentId] int NULL,
  [IsDelete] bit NULL,
  [Sort] int NULL,
  [CreationPerson] int NULL,
  [CreationDate] datetime NULL,
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  CONSTRAINT [PK_sup_Permission] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PurchaseDemand] (
  [ID] int IDENTITY(1,1) NOT NULL,
  [Title] nvarchar(100) NULL,
  [Content] nvarchar(max) NULL,
  [CreatorID] int NULL,
  [CreatorName] nvarchar(50) NULL,
  [CreateDate] datetime NULL,
  [State] bit NULL,
  [LastModifier] nvarchar(50) NULL,
  [LastModifierID] int NULL,
  [LastModifyDate] datetime NULL,
  [Comment] nvarchar(max) NULL,
  [GoodsName] nvarchar(120) NULL,
  [Number] int NULL,
  CONSTRAINT [PK_sup_PurchaseDemand] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[sup_PurInvoiceLogistics] (
  [Id] uniqueidentifier NOT NULL DEFAULT (newid()),
  [k_kdcode] varchar(50) NULL,
  [k_kddates] varchar(19) NULL,
  [InvoiceCode] varchar(20) NULL,
  [InvoiceRail] varchar(20) NULL,
  [TaxAmount] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [InvoiceDate] varchar(10) NULL,
  [K_ContactId] varchar(11) NULL,
  [BillNo] int NULL,
  [OppContId] varchar(11) NULL,
  CONSTRAINT [PK_sup_PurInvoiceLogistics] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PurOrderInvoice] (
  [BillNo] int NULL,
  [k_kdcode] varchar(50) NULL,
  [k_qrdates] datetime NULL
)
GO

CREATE TABLE [dbo].[sup_PurOrderShipment] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [PurOrderBillNo] int NULL,
  [k_isbh] char(1) NULL,
  [k_kdcode] varchar(50) NULL,
  [k_qrdates] varchar(10) NULL,
  [k_xspay] nvarchar(50) NULL,
  [k_pay] decimal(14,2) NULL,
  [k_isdz] char(1) NULL,
  [ECShopId] varchar(11) NULL,
  [k_issj] char(1) NULL,
  [Remark] nvarchar(256) NULL,
  CONSTRAINT [PK_sup_PurOrderShipment] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PurShipmentOrderDT] (
  [ShipmentId] int NOT NULL,
  [BillNo] int NOT NULL,
  [BillSn] int NOT NULL,
  [IsDelete] int NULL,
  [CreationTime] datetime NULL,
  CONSTRAINT [PK_sup_PurShipmentOrderDT] PRIMARY KEY ([ShipmentId], [BillNo], [BillSn])
)
GO

CREATE TABLE [dbo].[sup_PushConfirmRecord] (
  [Id] uniqueidentifier NOT NULL,
  [PushRecordId] uniqueidentifier NULL,
  [PushFeedbackId] uniqueidentifier NULL,
  [ConfirmTime] datetime NULL,
  [ConfirmPerson] int NULL,
  [Status] int NULL,
  [GoodsId] varchar(11) NULL,
  [ContactId] varchar(11) NULL,
  [SupplyNum] decimal(14,2) NULL,
  [TotalGapNum] decimal(14,2) NULL,
  [PurPrice] decimal(14,6) NULL,
  [ActPrice] decimal(14,6) NULL,
  [Feedback] nvarchar(256) NULL,
  [SubmitTime] datetime NULL,
  [SubmitPerson] int NULL,
  [IsCancel] int NULL DEFAULT (0),
  CONSTRAINT [PK_sup_PushConfirmRecord] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushContact] (
  [GoodsId] varchar(11) NULL,
  [ContactId] varchar(11) NULL,
  [BusinessId] varchar(11) NULL,
  [Contact] nvarchar(50) NULL,
  [ContactCode] varchar(20) NULL,
  [Mobile] varchar(20) NULL,
  [Telephone] varchar(20) NULL,
  [IdCard] nvarchar(50) NULL,
  [UserId] varchar(11) NULL,
  [MicroInfo] nvarchar(max) NULL,
  [FocusMicNo] varchar(64) NULL,
  [LastPrice] int NULL,
  [SuppliersId] varchar(11) NULL,
  [BusinessCode] varchar(20) NULL,
  [BusinessName] nvarchar(120) NULL
)
GO

CREATE TABLE [dbo].[sup_PushContactWithGoods] (
  [GoodsId] varchar(11) NULL,
  [ContactId] varchar(11) NULL,
  [LastPrice] decimal(14,6) NULL,
  [BillNo] int NULL,
  [BusinessId] varchar(11) NULL,
  [Contact] nvarchar(50) NULL,
  [ContactCode] varchar(20) NULL,
  [Mobile] varchar(20) NULL,
  [Telephone] varchar(20) NULL,
  [IdCard] nvarchar(50) NULL,
  [UserId] varchar(11) NULL,
  [MicroInfo] nvarchar(max) NULL,
  [FocusMicNo] varchar(64) NULL,
  [EntId] varchar(11) NULL,
  [BusinessCode] varchar(20) NULL,
  [BusinessName] nvarchar(120) NULL,
  [SuppliersId] varchar(11) NULL,
  [GoodsCode] varchar(30) NULL,
  [GoodsName] nvarchar(120) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [BrandId] varchar(11) NULL,
  [BrandName] nvarchar(120) NULL,
  [Remark] nvarchar(256) NULL,
  [PurPrice] decimal(14,6) NULL,
  [K_ContactSpId] int NULL,
  [SaleManId] varchar(11) NULL,
  [OppContId] varchar(11) NULL,
  [K_JsType] int NULL,
  [SysDates1] varchar(10) NULL
)
GO

CREATE TABLE [dbo].[sup_PushFeedback] (
  [Id] uniqueidentifier NOT NULL,
  [PushRecordId] uniqueidentifier NULL,
  [PushAccountId] int NULL,
  [ContactId] varchar(11) NULL,
  [GoodsId] varchar(11) NULL,
  [GoodsCode] varchar(30) NULL,
  [GoodsName] nvarchar(120) NULL,
  [StoreGapNum] decimal(14,2) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [BusinessId] varchar(11) NULL,
  [BusinessCode] varchar(20) NULL,
  [BusinessName] nvarchar(120) NULL,
  [SuppliersId] varchar(11) NULL,
  [BrandName] nvarchar(120) NULL,
  [BrandId] varchar(11) NULL,
  [EntId] varchar(11) NULL,
  [Remark] nvarchar(256) NULL,
  [CertiNo] varchar(50) NULL,
  [PurPrice] decimal(14,6) NULL,
  [ActPrice] decimal(14,6) NULL,
  [PurchaseTotalNum] decimal(14,2) NULL,
  [State] int NULL,
  [PushCode] varchar(32) NULL,
  [CreationPerson] int NULL,
  [CreationTime] datetime NULL DEFAULT (getdate()),
  [SaleManId] varchar(11) NULL,
  [Feedback] nvarchar(256) NULL,
  [SubmitTime] datetime NULL,
  [SubmitPerson] int NULL,
  [IsCancel] int NULL DEFAULT (0),
  [CancelTime] datetime NULL,
  [CancelPerson] int NULL,
  [IsComplete] int NULL,
  [CompleteTime] datetime NULL,
  [HasOrder] int NULL,
  [OrderTime] datetime NULL,
  [ConfirmPuchaseTime] datetime NULL,
  [ConfirmPuchaser] int NULL,
  [ConfirmOrderTime] datetime NULL,
  [ConfirmOrderPerson] int NULL,
  [OppContId] varchar(11) NULL,
  [GoodsNum] int NULL,
  [EntName] nvarchar(120) NULL,
  [UserId] varchar(11) NULL,
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  [IsDelete] bit NULL,
  CONSTRAINT [PK_sup_PushFeedback] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushOrderDT] (
  [Id] uniqueidentifier NOT NULL,
  [EntId] varchar(11) NULL,
  [PushOrderMTId] uniqueidentifier NULL,
  [PushAccountId] int NULL,
  [K_ContactId] varchar(11) NULL,
  [BillNo] int NULL,
  [BillSn] int NULL,
  [BusinessId] varchar(11) NULL,
  [BusinessName] nvarchar(120) NULL,
  [GoodsId] varchar(11) NULL,
  [GoodsName] nvarchar(120) NULL,
  [GoodsCode] varchar(30) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [Num] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [TaxPrice] decimal(14,4) NULL,
  [Remark] nvarchar(256) NULL,
  [CreationPerson] int NULL,
  CONSTRAINT [PK_sup_PushOrderDT] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushOrderDT_Closed] (
  [Id] uniqueidentifier NOT NULL,
  [EntId] varchar(11) NULL,
  [PushOrderMTId] uniqueidentifier NULL,
  [PushAccountId] int NULL,
  [K_ContactId] varchar(11) NULL,
  [BillNo] int NULL,
  [BillSn] int NULL,
  [BusinessId] varchar(11) NULL,
  [BusinessName] nvarchar(120) NULL,
  [GoodsId] varchar(11) NULL,
  [GoodsName] nvarchar(120) NULL,
  [GoodsCode] varchar(30) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [Num] decimal(14,2) NULL,
  [Amount] decimal(14,2) NULL,
  [Price] decimal(14,6) NULL,
  [TaxPrice] decimal(14,4) NULL,
  [Remark] nvarchar(256) NULL,
  [CreationPerson] int NULL,
  CONSTRAINT [PK_sup_PushOrderDT_Closed] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushOrderMT] (
  [Id] uniqueidentifier NOT NULL,
  [EntId] varchar(11) NULL,
  [Remark] nvarchar(256) NULL,
  [PushAccountId] int NULL,
  [K_ContactId] varchar(11) NULL,
  [BillCode] varchar(20) NULL,
  [BillNo] int NULL,
  [IsConfirm] char(1) NULL,
  [PushDate] varchar(10) NULL,
  [PushTime] varchar(8) NULL,
  [CreationPerson] int NULL,
  CONSTRAINT [PK_sup_PushOrderMT] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushOrderMT_Closed] (
  [Id] uniqueidentifier NOT NULL,
  [EntId] varchar(11) NULL,
  [Remark] nvarchar(256) NULL,
  [PushAccountId] int NULL,
  [K_ContactId] varchar(11) NULL,
  [BillCode] varchar(20) NULL,
  [BillNo] int NULL,
  [IsConfirm] char(1) NULL,
  [PushDate] varchar(10) NULL,
  [PushTime] varchar(8) NULL,
  [CreationPerson] int NULL,
  CONSTRAINT [PK_sup_PushOrderMT_Closed] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushPaidBackMsg] (
  [REFID] varchar(11) NULL,
  [ATTACHID] varchar(64) NULL,
  [PICTYPEID] varchar(11) NULL,
  [PICNAME] nvarchar(120) NULL,
  [ENTID] varchar(11) NULL,
  [K_OnlyId] varchar(36) NULL,
  [K_ContactId] varchar(11) NULL,
  [SaleManId] varchar(11) NULL,
  [JieSJE] decimal(14,2) NULL,
  [ReBillNo] int NULL
)
GO

CREATE TABLE [dbo].[sup_PushRecord] (
  [Id] uniqueidentifier NOT NULL,
  [PushCode] varchar(32) NULL,
  [PushTime] datetime NULL,
  [PushAccountId] int NULL,
  [ContactId] varchar(11) NULL,
  [PushFeedBackTime] datetime NULL,
  [IsComplete] int NULL,
  [CompleteTime] datetime NULL,
  [HasOrder] int NULL,
  [OrderTime] datetime NULL,
  [ConfirmPuchaseTime] datetime NULL,
  [ConfirmPuchaser] int NULL,
  [ConfirmOrderTime] datetime NULL,
  [ConfirmOrderPerson] int NULL,
  [IsCancel] int NULL,
  [CancelTime] datetime NULL,
  [CancelPerson] int NULL,
  [Remark] nvarchar(256) NULL,
  [CreationPerson] int NULL,
  [CreationTime] datetime NULL DEFAULT (getdate()),
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  [SaleManId] varchar(11) NULL,
  [State] int NULL DEFAULT (0),
  [SubmitTime] datetime NULL,
  [SubmitPerson] int NULL,
  [EntId] varchar(11) NULL DEFAULT ('E1WB67UEYPG'),
  CONSTRAINT [PK_sup_PushRecord] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_PushStorLimit] (
  [GoodsId] varchar(11) NULL,
  [EntId] varchar(11) NULL,
  [GoodsCode] varchar(30) NULL,
  [GoodsName] nvarchar(120) NULL,
  [GoodsSpec] nvarchar(max) NULL,
  [Manufacturer] nvarchar(256) NULL,
  [GoodsCat] nvarchar(50) NULL,
  [SuppliersId] varchar(11) NULL,
  [BusinessId] varchar(11) NULL,
  [BusinessCode] varchar(20) NULL,
  [BusinessName] nvarchar(120) NULL,
  [BrandName] nvarchar(120) NULL,
  [BrandId] varchar(11) NULL,
  [PurPrice] int NULL,
  [StorNum] decimal(14,2) NULL,
  [StorMin] decimal(14,2) NULL,
  [StoreGapNum] decimal(14,2) NULL,
  [PurchaseTotalNum] decimal(14,2) NULL,
  [PurLowLimitTotalNum] decimal(14,2) NULL,
  [StorNum1] decimal(14,2) NULL,
  [TotalSupNum] decimal(14,2) NULL,
  [RoadNum] decimal(14,2) NULL,
  [StorMin1] decimal(14,2) NULL,
  [StorMax] decimal(14,2) NULL,
  [PurLowLimitMSupNum] decimal(14,2) NULL,
  [PurLowLimitMinNum] decimal(14,2) NULL
)
GO

CREATE TABLE [dbo].[sup_PushSupplyTotal] (
  [GoodsId] varchar(11) NULL,
  [TotalSupNum] decimal(14,2) NULL
)
GO

CREATE TABLE [dbo].[sup_Role] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [RoleName] nvarchar(50) NULL,
  [RoleCode] varchar(20) NULL,
  [RoleDepartmentId] int NULL,
  [RoleRemark] nvarchar(100) NULL,
  [IsDelete] bit NULL,
  [CreationPerson] int NULL,
  [CreationDate] datetime NULL,
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  CONSTRAINT [PK_sup_Role] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_RoleRelatePermission] (
  [Id] int IDENTITY(1,1) NOT NULL,
  [RoleId] int NULL,
  [PermissionId] int NULL,
  [IsDelete] bit NULL DEFAULT (0),
  [PermissionRule] nvarchar(max) NULL,
  [PermissionRuleType] char(1) NULL,
  [CreationPerson] int NULL,
  [CreationDate] datetime NULL,
  [LastModifiedPerson] int NULL,
  [LastModified] datetime NULL,
  CONSTRAINT [PK_sup_RoleRelatePermission] PRIMARY KEY ([Id])
)
GO

CREATE TABLE [dbo].[sup_TimeTask] (
  [Second] varchar(2) NULL,
  [Minute] varchar(2) NULL,
  [Hour] varchar(2) NULL,
  [JobKey] varchar(50) NULL,
  [Type] varchar(50) NULL,
  [Hours] int NULL,
  [Extentsion] nvarchar(max) NULL,
  [CreationPerson] int NULL
)
GO

CREATE TABLE [dbo].[sup_UploadFiles] (
  [ID] int IDENTITY(1,1) NOT NULL,
  [FileName] nvarchar(100) NULL,
  [FileType] varchar(10) NULL,
  [Path] nvarchar(256) NULL,
  [UploadDate] datetime NULL,
  [Comment] nvarchar(256) NULL,
  [InUse] bit NULL,
  [RelativeId] int NULL,
  [RelativeTable] varchar(50) NULL,
  CONSTRAINT [PK_sup_UploadFiles] PRIMARY KEY ([ID])
)
GO

CREATE TABLE [dbo].[SupplyDoc] (
  [SuppliersId] varchar(11) NOT NULL,
  [EntId] varchar(11) NOT NULL,
  [gysbh] varchar(20) NULL,
  [duikm] nvarchar(50) NULL,
  [jypzhs] int NULL,
  [songhts] int NULL,
  [xinded] decimal(14,2) NULL,
  [xindts] int NULL,
  [jsfs] nvarchar(50) NULL,
  [DocLevId] int NULL,
  [CreaterId] varchar(11) NULL,
  [CreaterInfo] nvarchar(max) NULL,
  [DelUserID] varchar(11) NULL,
  [CreateTime] varchar(19) NULL,
  [Beactive] char(1) NULL,
  [DelTime] varchar(19) NULL,
  [ExpAutOrg] nvarchar(50) NULL,
  [ResAutOrg] nvarchar(50) NULL,
  [SuppCate] int NULL,
  [SuppLev] int NULL,
  [IsFirst] char(1) NULL,
  [DftAddress] nvarchar(256) NULL,
  [IsAbandon] char(1) NULL,
  [xukzh] nvarchar(50) NULL,
  [isgmp] char(1) NULL,
  [ArchNo] varchar(20) NULL,
  [SupCtrlType] int NULL,
  [APID] varchar(11) NULL,
  [IsProcur] char(1) NULL,
  [LastModifyTime] varchar(19) NULL,
  [fkzc] nvarchar(50) NULL,
  [SaleManId] varchar(11) NULL,
  [SuppType] nvarchar(50) NULL,
  [ElecCode] varchar(20) NULL,
  CONSTRAINT [PK_SupplyDoc] PRIMARY KEY ([EntId], [SuppliersId])
)
GO

CREATE TABLE [dbo].[SysCode] (
  [Prefix] varchar(10) NOT NULL,
  [RecNum] int NULL,
  [PREFIXDESC] nvarchar(256) NULL,
  [MODULEID] varchar(11) NULL,
  CONSTRAINT [PK_SysCode] PRIMARY KEY ([Prefix])
)
GO

INSERT INTO SysCode (Prefix, RecNum, PREFIXDESC) VALUES ('F', 0, N'单据号')
GO

INSERT INTO billcode (ruleid, EntId, RecNum) VALUES ('5x80rrxrb24q2ktt', 'E1WB67UEYPG', 0)
GO

INSERT INTO billcode (ruleid, EntId, RecNum) VALUES ('6wfq837d3f6vfdxd', 'E1WB67UEYPG', 0)
GO
