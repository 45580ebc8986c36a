/*
 * Wraps an IBIM360ModelBuilder and returns whatever model that builder currently holds, adding no
 * logic of its own.
 */
namespace Clarity.SkyScraperApiProxy
{
    public class BIM360ModelCreator
    {
        private IBIM360ModelBuilder _bim360ModelBuilder;

        public BIM360ModelCreator(IBIM360ModelBuilder modelBuilder)
        {
            _bim360ModelBuilder = modelBuilder;
        }

        public SkyScraperApiModel GetModel()
        {
            return _bim360ModelBuilder.GetBIM360Model();
        }
    }
}
