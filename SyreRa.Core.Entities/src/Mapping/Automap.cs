using AutoMapper;
using SyreRa.Core.Entities.Interfaces.Mapping;

namespace SyreRa.Core.Entities.Mapping
{
    /// <summary>
    /// The app's one AutoMapper setup: it hands a configuration to the partial mapper given (the
    /// UI's maps) and serves the mapper built from it.
    /// </summary>
    public class Automap : IAutomap
    {
        private readonly IAutomap _partialMapper;

        /// <summary>
        /// Takes the mapper whose maps make up the configuration; null builds an empty one.
        /// </summary>
        public Automap(IAutomap partialMapper)
        {
            _partialMapper = partialMapper;
        }

        public IMapper Mapper { get; private set; }

        /// <summary>
        /// Builds the mapper from a new configuration.
        /// </summary>
        public void Initialize()
        {
            Initialize(new MapperConfigurationExpression());
        }

        /// <summary>
        /// Lets the partial mapper register its maps on the expression and takes the mapper it
        /// built; without a partial mapper the mapper is built from the expression as it is.
        /// </summary>
        public void Initialize(MapperConfigurationExpression expression)
        {
            if (_partialMapper == null)
            {
                Mapper = new MapperConfiguration(expression).CreateMapper();
                return;
            }

            _partialMapper.Initialize(expression);
            Mapper = _partialMapper.Mapper;
        }

        /// <summary>
        /// Drops the mapper (and the partial mapper's) until Initialize runs again.
        /// </summary>
        public void Reset()
        {
            _partialMapper?.Reset();
            Mapper = null;
        }
    }
}
