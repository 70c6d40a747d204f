/*
 * Gives UserNovel a composite key of novel Url and user id, so one user can hold a given novel
 * only once.
 */
using DBConnection.Models;
using Microsoft.EntityFrameworkCore;

namespace DBConnection.ModelBuilders;

public class UserNovelBuilder : IModelBuilder
{
    public ModelBuilder BuildModel(ModelBuilder builder)
    {
        builder.Entity<UserNovel>()
            .HasKey(un => new{un.NovelUrl, un.UserId});

        return builder;
    }
}
