/*
 * Maps the novel, chapter, author, user, tag and watch-list tables through Entity Framework Core,
 * and stamps audit times when saving asynchronously. Model configuration and seed data are not
 * written here. Classes in the ModelBuilders and Seeders namespaces are found by reflection, and
 * each one is applied to the ModelBuilder in turn. The repositories take this context in their
 * constructors, and UpdateAuditInfo walks the change tracker they fill before each async save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DBConnection.Models;
using DBConnection.ModelBuilders;
using DBConnection.Seeders;
using Microsoft.EntityFrameworkCore;

namespace DBConnection;

public class AppDbContext : DbContext
{
    public DbSet<Novel> Novels { get; set; }
    public DbSet<Chapter> Chapters { get; set; }
    public DbSet<Author> Authors { get; set; }
    public DbSet<User> Users { get; set; }
    public DbSet<Tag> Tags { get; set; }
    public DbSet<UserNovel> UserNovels { get; set; }

    /// <summary>
    /// This is a lazy query, so each enumeration scans the assembly again and builds fresh seeder
    /// instances. That needs a public parameterless constructor on every matching class.
    /// </summary>
    private readonly IEnumerable<ISeeder> _seeders = System
        .Reflection
        .Assembly
        .GetExecutingAssembly()
        .GetTypes()
        .Where(t => t.IsClass && t.Namespace?.Contains("Seeders") is true)
        .Where(t => typeof(ISeeder).IsAssignableFrom(t))
        .Select(t => (ISeeder)Activator.CreateInstance(t)!);

    public AppDbContext(DbContextOptions options) : base(options)
    {
    }

    public override Task<int> SaveChangesAsync(
        CancellationToken cancellationToken = default(CancellationToken)
    )
    {
        // Audit stamping happens only on this async path, because the synchronous SaveChanges is
        // not overridden.
        UpdateAuditInfo();
        return base.SaveChangesAsync(cancellationToken);
    }

    private void UpdateAuditInfo()
    {
        var now = DateTime.Now;
        // Only BaseEntity entries being added or modified are touched, and all share one
        // timestamp, so a new row gets equal DateCreated and DateModified.
        foreach (var i in ChangeTracker.Entries().Where(x =>
                     x.Entity is BaseEntity && (x.State == EntityState.Modified ||
                                                x.State == EntityState.Added)))
        {
            if (i.State == EntityState.Added)
            {
                //Can be null, but we assume it's not.
                ((BaseEntity)i.Entity!).DateCreated = now;
            }
            else
            {
                // An edit keeps the stored creation time, whatever value was copied over it.
                i.Property(nameof(BaseEntity.DateCreated)).IsModified = false;
            }
            ((BaseEntity)i.Entity!).DateModified = now;
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // Builders run before seeders, so keys such as the composite UserNovel key are configured
        // before any seed data is attached.
        foreach (var modelBuild in ModelBuilders)
        {
            modelBuild.BuildModel(modelBuilder);
        }

        foreach (var seeder in _seeders)
        {
            seeder.SeedData(modelBuilder);
        }
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
    }


    private static readonly IEnumerable<IModelBuilder> ModelBuilders = System
        .Reflection
        .Assembly
        .GetExecutingAssembly()
        .GetTypes()
        .Where(t => t.IsClass && t.Namespace?.Contains("ModelBuilders") is true)
        .Where(t => typeof(IModelBuilder).IsAssignableFrom(t))
        .Select(t => (IModelBuilder)Activator.CreateInstance(t)!);
}
