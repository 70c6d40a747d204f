using Microsoft.EntityFrameworkCore;

namespace DBConnection.ModelBuilders;

/// <summary>
/// Implementations in a namespace containing "ModelBuilders" configure the model on its creation.
/// </summary>
public interface IModelBuilder
{
    ModelBuilder BuildModel(ModelBuilder builder);
}
