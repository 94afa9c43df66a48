using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// The program that takes the plug-ins' products and toolbox controls as DllLoader reads them
    /// from the plug-in cache at start-up.
    /// </summary>
    public interface IProductHost
    {
        void AddProduct(ProductInfo product);
        void AddControl(ControlAttributeInfo control);

        /// <summary>
        /// Called once loading has ended, whether it succeeded or not.
        /// </summary>
        void LoadingProductsCompleted();
    }
}
