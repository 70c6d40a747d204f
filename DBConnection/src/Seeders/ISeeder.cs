/*
 * Implementations are found by reflection in AppDbContext and add seed data to the model.
 * SeedDataDirectory is a static field that is not readonly, so it can be reassigned at run time.
 */
using Microsoft.EntityFrameworkCore;

namespace DBConnection.Seeders;

public interface ISeeder
{
    public static string SeedDataDirectory = "Data/SeedData/";
    ModelBuilder SeedData(ModelBuilder builder);
}
