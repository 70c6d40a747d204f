/*
 * Holds the creation and modification times that AppDbContext sets on each async save.
 */
using System;

namespace DBConnection.Models;

public abstract class BaseEntity
{
    public DateTime DateCreated { get; set; }
    public DateTime DateModified { get; set; }
}
