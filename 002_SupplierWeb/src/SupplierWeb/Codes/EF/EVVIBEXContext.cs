/*
 * Maps six SQL Server tables to entity classes for Entity Framework Core, and supplies a
 * connection when the caller passes no options. A context built through the options constructor
 * uses whatever provider those options carry. One built with the parameterless constructor reaches
 * OnConfiguring unconfigured and connects with a static connection string. OnModelCreating
 * declares composite keys, table and column names, string widths, decimal precision and SQL
 * default values; anything it leaves out comes from EF conventions and any attributes on the
 * entity classes. Queries and saves go through the DbSet properties, which EF fills in when the
 * context is created.
 */
using Microsoft.EntityFrameworkCore;

namespace SupplierWeb.Codes.EF
{
    /// <summary>
    /// Each instance keeps its own change tracker and connection. DbContext instances are not safe
    /// for concurrent use, so each request or task needs its own instance.
    /// </summary>
    public class EVVIBEXContext : DbContext
    {
        /// <summary>
        /// Used when no options are supplied: OnConfiguring then finds the builder unconfigured and
        /// applies the static SQL Server connection string.
        /// </summary>
        public EVVIBEXContext()
        {
        }

        /// <summary>
        /// Taking options typed to this exact context lets a container register and inject them; if
        /// they already name a provider, OnConfiguring leaves them as they are.
        /// </summary>
        public EVVIBEXContext(DbContextOptions<EVVIBEXContext> options)
            : base(options)
        {
        }

        /// <summary>
        /// EF calls this once, when it first builds the model for this context type, and caches the
        /// result for later instances. Anything configured here therefore applies to every
        /// instance, and it must not depend on per-instance state.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Purinmt gets only its composite key here. Its table name comes by convention from
            // the Purinmt DbSet property, and its column names, types and lengths come from
            // conventions or attributes on the class.
            modelBuilder.Entity<Purinmt>(entity =>
            {
                // The order of the anonymous type's members fixes the key order, so Find on this
                // set takes (billNo, entId). Two rows may share a BillNo as long as their EntId
                // differs; only the pair must be unique.
                entity.HasKey(e => new { e.BillNo, e.EntId });
            });

            // The three-part key lets a BillNo repeat across rows as long as the BillSn and EntId
            // combination differs. Find takes the values in the order (BillNo, BillSn, EntId).
            modelBuilder.Entity<Gspnotacpdt>(entity =>
            {
                entity.HasKey(e => new { e.BillNo, e.BillSn, e.EntId });

                // Without ToTable, EF would use the DbSet name Gspnotacpdt as the table name.
                entity.ToTable("GSPNOTACPDT");

                // EntId gets this same varchar(11) mapping with a '' default in every table
                // configured below, while Purinmt's EntId is shaped only by conventions or
                // attributes.
                entity.Property(e => e.EntId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // HasDefaultValueSql makes the column store-generated on insert. While the
                // property holds its CLR default (null for a string), EF leaves the column out of
                // the INSERT, the database writes '', and EF reads the stored value back into the
                // entity. HasMaxLength with IsUnicode(false) maps to varchar(11). EF does not
                // check the length itself, so a longer string fails at SaveChanges, when the
                // database rejects it.
                entity.Property(e => e.AcceptId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.AngleId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // Without IsUnicode(false) the column maps to nvarchar(240), which holds Unicode
                // text, unlike the varchar columns around it.
                entity.Property(e => e.ApprovalNo)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(240);

                // Dates are held as 10-character text rather than a date type. Ordering and range
                // filters on this column compare strings character by character, so they follow
                // date order only while every row uses the same zero-padded layout.
                entity.Property(e => e.ArrivalDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.BatchCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                // If BillSort is a non-nullable number, EF treats 0 as "not set" and omits it from
                // the INSERT. The database default is also 0, so the stored result is the same
                // either way.
                entity.Property(e => e.BillSort).HasDefaultValueSql("((0))");

                // decimal(14, 2) allows 12 digits before the point and 2 after, so the largest
                // value is 999999999999.99. Extra fraction digits are not kept on save, and larger
                // magnitudes fail.
                entity.Property(e => e.CheckNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.GoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // Meas defaults to 1, not 0. If the property still holds its CLR default when the
                // entity is added (0 for a non-nullable number, null for a nullable one), EF omits
                // the column, the row is stored with 1, and 1 is read back. A deliberate 0
                // therefore cannot be written on insert through a non-nullable property.
                entity.Property(e => e.Meas).HasDefaultValueSql("((1))");

                entity.Property(e => e.Num)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.OwnerId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.ProduceDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.Remark)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.SterilCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                // Maps Unit to the column named unit. Removing this call would make EF use the
                // property's own name in the SQL it generates.
                entity.Property(e => e.Unit)
                    .HasColumnName("unit")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                entity.Property(e => e.ValDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.Yansrq)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.Zhilbz)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.Zhilwt)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);
            });

            // Keyed by (EntId, GoodsId) with EntId first, unlike Gspnotacpdt and Purorderdt, whose
            // keys start with BillNo. Find on this set takes (entId, goodsId).
            modelBuilder.Entity<Goodsdoc>(entity =>
            {
                entity.HasKey(e => new { e.EntId, e.GoodsId });

                entity.ToTable("GOODSDOC");

                // This non-unique index leads with BarCode, so it serves lookups by bar code with
                // or without EntId, and many goods may share a bar code. The names set with
                // HasName are used when EF creates the schema.
                entity.HasIndex(e => new { e.BarCode, e.EntId })
                    .HasName("IX_GOODSDOC_ENTIDBARCODE");

                // Unique: no two rows under the same EntId may share a GoodsCode. A duplicate
                // fails at SaveChanges with a DbUpdateException raised from the database, not at
                // Add. Because GoodsCode defaults to '', two rows inserted under one EntId with a
                // null code also collide.
                entity.HasIndex(e => new { e.EntId, e.GoodsCode })
                    .HasName("IX_GOODSDOC_ENTIDGOODSCODE")
                    .IsUnique();

                // This non-unique index on EntId followed by Logogram serves lookups by Logogram
                // within one EntId.
                entity.HasIndex(e => new { e.EntId, e.Logogram })
                    .HasName("IX_GOODSDOC_ENTIDLOGOGRAM");

                entity.Property(e => e.EntId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.GoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.BarCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                // Beactive defaults to 'Y'. Most other one-character flags in this table default
                // to 'N', and KSpecShaped defaults to '', so a new row whose Beactive is null is
                // stored with 'Y'.
                entity.Property(e => e.Beactive)
                    .HasDefaultValueSql("('Y')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.BillNo).HasDefaultValueSql("((0))");

                entity.Property(e => e.BrandId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.BusinessId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // CheckCost has no default, so EF always sends its value on insert. decimal(14, 6)
                // gives 8 integer digits and 6 fraction digits, up to 99999999.999999.
                entity.Property(e => e.CheckCost).HasColumnType("decimal(14, 6)");

                entity.Property(e => e.CorGoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.CountryId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // Timestamps are 19-character text. Like the 10-character date columns, any
                // comparison on them is a string comparison.
                entity.Property(e => e.CreateTime)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(19)
                    .IsUnicode(false);

                entity.Property(e => e.CreaterId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.CreaterInfo)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(56)
                    .IsUnicode(false);

                entity.Property(e => e.DelTime)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(19)
                    .IsUnicode(false);

                // The property and column names differ only in the case of the last letters; the
                // mapping keeps the SQL using the column's own spelling.
                entity.Property(e => e.DelUserId)
                    .HasColumnName("DelUserID")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.ExpAutOrg)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256)
                    .IsUnicode(false);

                entity.Property(e => e.FlagId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.ForeignName)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256)
                    .IsUnicode(false);

                entity.Property(e => e.GoodsCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.GoodsDesc)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(1000);

                entity.Property(e => e.GoodsName)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(120);

                entity.Property(e => e.GoodsSpec)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(800);

                entity.Property(e => e.GoodsSpecYj)
                    .HasColumnName("GoodsSpecYJ")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(100);

                // One-character flags are mapped as strings, so query filters must compare against
                // text such as "N" or "Y". The column accepts any single character, not only those
                // two.
                entity.Property(e => e.IsAbandon)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsCombin)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsCommPass)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsFreeze)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsImported)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsNew)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsPass)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Maps KSpecShaped to K_SpecShaped; without this call EF would query a column
                // named KSpecShaped. Unlike the flags above, this column defaults to ''.
                entity.Property(e => e.KSpecShaped)
                    .HasColumnName("K_SpecShaped")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.LastModifyTime)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(19)
                    .IsUnicode(false);

                entity.Property(e => e.LastRevTime)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(19)
                    .IsUnicode(false);

                entity.Property(e => e.LastStfId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Logogram)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(128)
                    .IsUnicode(false);

                entity.Property(e => e.Manufacturer)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.MfcId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.OldCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.ParGoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Place)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(100);

                entity.Property(e => e.ResAutOrg)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256)
                    .IsUnicode(false);

                entity.Property(e => e.ShortName)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(30);

                entity.Property(e => e.SyncId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.VariId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);
            });

            // Uses the same (BillNo, EntId) key pair as Purinmt, but here the table name and the
            // columns are configured explicitly.
            modelBuilder.Entity<Invoicemt>(entity =>
            {
                entity.HasKey(e => new { e.BillNo, e.EntId });

                entity.ToTable("INVOICEMT");

                entity.Property(e => e.EntId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // Amount, BillAmt, Tax and TaxAmount are each decimal(14, 2) with a default of 0.
                // The model ties no rule between them, so any relation among them must be kept by
                // the code that sets them.
                entity.Property(e => e.Amount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.BillAmt)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.BillCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.BillState).HasDefaultValueSql("((0))");

                // Maps Caozy to the lower-case column caozy.
                entity.Property(e => e.Caozy)
                    .HasColumnName("caozy")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                // CurrencyId holds at most 3 non-Unicode characters; a longer value fails at
                // SaveChanges.
                entity.Property(e => e.CurrencyId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(3)
                    .IsUnicode(false);

                entity.Property(e => e.Dates)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.DeptId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.DirectorId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.InvoiceCat)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(40);

                entity.Property(e => e.InvoiceCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.InvoiceDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.InvoiceHead)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(120);

                entity.Property(e => e.InvoiceRail)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.InvoiceType)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                entity.Property(e => e.IsEnd)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsOut)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // OnTime is 8-character text, separate from the 10-character Dates and InvoiceDate
                // columns. Filters on it compare strings.
                entity.Property(e => e.OnTime)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(8)
                    .IsUnicode(false);

                entity.Property(e => e.OrgId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.PayOrgId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Remark)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.RfId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.RfType)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.RuleId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(16)
                    .IsUnicode(false);

                entity.Property(e => e.Summaries)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.SysDates)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.Tax)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.TaxAmount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.TaxNo)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(30);
            });

            modelBuilder.Entity<Purorderdt>(entity =>
            {
                // This is a three-part key like Gspnotacpdt's. HasName names the primary key
                // constraint PK_PURORDERDT for schema creation and has no effect on queries.
                entity.HasKey(e => new { e.BillNo, e.BillSn, e.EntId })
                    .HasName("PK_PURORDERDT");

                // The table name is given in lower case, unlike the other configured tables, and
                // EF writes it in the SQL exactly as given.
                entity.ToTable("purorderdt");

                entity.Property(e => e.EntId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Amount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.AngleId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Apid)
                    .HasColumnName("APID")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.BaseNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                // Prices use different scales. BasePrice, Price, K_LastPrice and K_Price keep 6
                // fraction digits (up to 99999999.999999). BaseTaxprice and Taxprice keep 4 (up to
                // 9999999999.9999), and the amounts keep 2. For example, 12.345678 written to
                // Taxprice is stored with only four fraction digits.
                entity.Property(e => e.BasePrice)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.BaseTaxprice)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 4)");

                entity.Property(e => e.BatchCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                entity.Property(e => e.BillSort).HasDefaultValueSql("((0))");

                entity.Property(e => e.CancelNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.ContractId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.DedRate)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.ExecNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.GoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.IsDone)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.IsFree)
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                // Each K_ property needs HasColumnName, because EF would otherwise use the
                // property name without the underscore, such as KCloseRemark.
                entity.Property(e => e.KCloseRemark)
                    .HasColumnName("K_CloseRemark")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                entity.Property(e => e.KCloseStaffId)
                    .HasColumnName("K_CloseStaffId")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.KCloseTime)
                    .HasColumnName("K_CloseTime")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(19)
                    .IsUnicode(false);

                entity.Property(e => e.KIsBillClose)
                    .HasColumnName("K_IsBillClose")
                    .HasDefaultValueSql("('N')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.KIspfsale)
                    .HasColumnName("K_Ispfsale")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(1)
                    .IsUnicode(false);

                entity.Property(e => e.KLastInTaxP)
                    .HasColumnName("K_LastInTaxP")
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.KLastPrice)
                    .HasColumnName("K_LastPrice")
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.KPfylsl)
                    .HasColumnName("K_PFYLSL")
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.KPrice)
                    .HasColumnName("K_Price")
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                // As in Gspnotacpdt, a Meas left at its CLR default when the entity is added is
                // stored as 1 and read back.
                entity.Property(e => e.Meas).HasDefaultValueSql("((1))");

                entity.Property(e => e.Num)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.OwnerId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.PackId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.Price)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.ProduceDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                entity.Property(e => e.Rate)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.ReBillCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                // ReBillNo and ReBillSn, and RfBillNo and RfBillSn below, default to 0. The model
                // declares no relationship to other rows, so EF neither checks nor follows these
                // numbers.
                entity.Property(e => e.ReBillNo).HasDefaultValueSql("((0))");

                entity.Property(e => e.ReBillSn).HasDefaultValueSql("((0))");

                entity.Property(e => e.ReRuleId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(16)
                    .IsUnicode(false);

                entity.Property(e => e.Remark)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(256);

                // RetailP is decimal(12, 4), narrower than the other prices: it has 8 integer
                // digits, so its largest value is 99999999.9999.
                entity.Property(e => e.RetailP)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(12, 4)");

                entity.Property(e => e.RfBillCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20)
                    .IsUnicode(false);

                entity.Property(e => e.RfBillNo).HasDefaultValueSql("((0))");

                entity.Property(e => e.RfBillSn).HasDefaultValueSql("((0))");

                entity.Property(e => e.RfRuleId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(16)
                    .IsUnicode(false);

                entity.Property(e => e.SterilCode)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                entity.Property(e => e.Tax)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.TaxAmount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.Taxprice)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 4)");

                entity.Property(e => e.Unit)
                    .HasColumnName("unit")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(20);

                entity.Property(e => e.ValDate)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // Maps WhorgId to WHOrgId; the names differ only in case.
                entity.Property(e => e.WhorgId)
                    .HasColumnName("WHOrgId")
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);
            });

            // Keyed by (EntId, GoodsId), the same pair as Goodsdoc, but no relationship between
            // the two is configured. EF neither navigates nor cascades between them, so any join
            // must be written in the query.
            modelBuilder.Entity<Egbalance>(entity =>
            {
                entity.HasKey(e => new { e.EntId, e.GoodsId });

                entity.ToTable("EGBALANCE");

                entity.Property(e => e.EntId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.GoodsId)
                    .HasDefaultValueSql("('')")
                    .HasMaxLength(11)
                    .IsUnicode(false);

                entity.Property(e => e.CarrCost)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.Cost)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                // FinAmount and FinNum have no default, so their current values are always sent on
                // insert.
                entity.Property(e => e.FinAmount).HasColumnType("decimal(14, 2)");

                entity.Property(e => e.FinNum).HasColumnType("decimal(14, 2)");

                entity.Property(e => e.FinPack)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.FixCost)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.LastPurP)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.MaxPurP)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.MinPurP)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 6)");

                entity.Property(e => e.OldAmount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.OldNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                // HasColumnName comes after HasColumnType here; the order of the chained calls
                // does not matter, since each call sets its own facet.
                entity.Property(e => e.Oldjs)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)")
                    .HasColumnName("oldjs");

                entity.Property(e => e.PlaceNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                // decimal(14, 0) holds whole numbers of up to 14 digits. PrePack and StorPack
                // share this type, while FinPack keeps 2 fraction digits, so a fractional value is
                // kept only in FinPack.
                entity.Property(e => e.PlacePack)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 0)");

                entity.Property(e => e.PreAmount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.PreNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.PrePack)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 0)");

                entity.Property(e => e.ProfitRate)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorAmount)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorFit)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorMax)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorMin)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorNum)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 2)");

                entity.Property(e => e.StorPack)
                    .HasDefaultValueSql("((0))")
                    .HasColumnType("decimal(14, 0)");
            });
        }

        /// <summary>
        /// EF assigns these sets when the context is created, because they have public setters, and
        /// virtual lets a test double override them. The name of the Purinmt property also gives
        /// the Purinmt table its name, since its configuration has no ToTable.
        /// </summary>
        public virtual DbSet<Purinmt> Purinmt { get; set; }
        public virtual DbSet<Gspnotacpdt> Gspnotacpdt { get; set; }
        public virtual DbSet<Goodsdoc> Goodsdoc { get; set; }
        public virtual DbSet<Invoicemt> Invoicemt { get; set; }
        public virtual DbSet<Purorderdt> Purorderdt { get; set; }
        public virtual DbSet<Egbalance> Egbalance { get; set; }

        /// <summary>
        /// Runs each time a context instance is initialized, after any options passed to the
        /// constructor have been applied.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // IsConfigured is true once the options name a database provider. Options from a
            // container therefore take precedence, and this fallback runs only for the
            // parameterless constructor or for options without a provider.
            if (!optionsBuilder.IsConfigured)
            {
                // Reads the connection string from the static DataAccess class each time a context
                // is configured this way, so it must be set before the first such context is
                // created.
                optionsBuilder.UseSqlServer(TelnoNia.PublicLibrary.DataAccess.ConnectionString);
            }
        }
    }
}
