using System.Collections.Generic;
using System.IO;
using DBConnection.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace DBConnection.Seeders;

/// <summary>
/// Seeds the users listed in Users.json under the seed data directory.
/// </summary>
public class UserSeeder : ISeeder
{
    public ModelBuilder SeedData(ModelBuilder builder)
    {
        var users = JsonConvert.DeserializeObject<List<User>>(
            File.ReadAllText(Path.Combine(ISeeder.SeedDataDirectory, "Users.json")));
        builder.Entity<User>().HasData(users!);
        return builder;
    }
}
