using AutoMapper;
using AutoMapper.Configuration;

namespace SyreRa.Core.Entities.Interfaces.Mapping
{
    /// <summary>
    /// Base interface for mapping via AutoMapper
    /// </summary>
    public interface IAutomap
    {
        /// <summary>
        /// Gets the mapper.
        /// </summary>
        /// <value>The mapper.</value>
        IMapper Mapper { get; }

        /// <summary>
        /// Initialize the specified expression.
        /// </summary>
        /// <param name="expression">Expression.</param>
        void Initialize(MapperConfigurationExpression expression);

        /// <summary>
        /// Reset this instance.
        /// </summary>
        void Reset();
    }
}
