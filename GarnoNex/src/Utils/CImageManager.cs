/*
 * Keeps one process-wide cache of product thumbnails keyed by product ID, and renders missing ones
 * from the product's 3D model as 100 × 100 PNG images. LoadProductImages first serves each product
 * it can from the cache. It then starts a background task that renders the rest one by one, and
 * each new call cancels the previous task through the shared token source. Rendering reads the
 * model name from the product's attributes, then loads the geometry from the current
 * QbaseController under a static lock, applies the product's dimensions and draws the image. Every
 * render result, including a failed one, goes into the cache and into the product's
 * ThumbnailImage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GarnoNex.ViewModels.ProductViewModels;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Media.Imaging;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Models;
using System.IO;
using Qdraw;
using System.Drawing;
using System.Linq;

namespace GarnoNex.Utils
{
    /// <summary>
    /// The CImageManager singleton class is acting as a thread-safe cache manager for the product images.
    /// This is due to the fact, that the view models and controls are quite tangled right now. In the future
    /// we should probably re-design all viewModels and controls to be MVVM-complient and remove the singleton.
    /// </summary>
    /// <remarks>
    /// Image loading from the server is done on a new thread, so it is not the same as the cached image.
    /// </remarks>
    internal sealed class CImageManager
    {
        /// <summary>
        /// Created eagerly by the static initializer; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly CImageManager LocalInstance = new CImageManager();
        /// <summary>
        /// A static lock shared by all renders, so only one thread at a time reads model geometry
        /// from the database controller and loads it into a C3dGeometry.
        /// </summary>
        private static readonly object Locker = new object();

        public static CImageManager Instance
        {
            get { return LocalInstance; }
        }


        /// <summary>
        /// Maps product ID to thumbnail. A value may be null after a failed render, and such an
        /// entry still counts as a hit in SetFromCache.
        /// </summary>
        private ConcurrentDictionary<string, BitmapImage> imgCache;
        /// <summary>
        /// Holds the list that the synchronous LoadImages overload walks. ChangeProductImage sets
        /// it to a one-item list, and LoadProductImages points it at the list given to its
        /// background task.
        /// </summary>
        private List<ProductVM> notLoadedImages;
        /// <summary>
        /// Token source of the most recent background load; cancelling it stops that loop before
        /// its next product.
        /// </summary>
        private CancellationTokenSource tokenSource;

        private CImageManager()
        {
            imgCache = new ConcurrentDictionary<string, BitmapImage>();
        }

        /// <summary>
        /// Drops every cached image on the single instance by way of ClearCache.
        /// </summary>
        public static void Close()
        {
            Instance.ClearCache();
        }

        public void AddImageToCache( string key, BitmapImage bitmapImage )
        {
            try
            {
                // When the key already exists, the update delegate returns the existing value, so
                // the image already in the cache is kept and the new one is not stored.
                imgCache.AddOrUpdate( key, bitmapImage, ( k, v ) => v );
            }
            catch ( Exception )
            {
                // On an exception the key is removed if present and the add is tried once more; a
                // second exception reaches the caller.
                if ( imgCache.ContainsKey( key ) )
                {
                    BitmapImage tmpValue;
                    imgCache.TryRemove( key, out tmpValue );
                }

                imgCache.AddOrUpdate( key, bitmapImage, ( k, v ) => v );
            }
        }

        /// <summary>
        /// If the image is not in the cache, it tries to load it from the server.
        /// </summary>
        public void LoadProductImages( List<ProductVM> productVMs, uint qbaseClass )
        {
            // This field is replaced rather than cleared, so a task that is still running keeps
            // iterating the list that was passed to it.
            var images = new List<ProductVM>();
            notLoadedImages = images;

            foreach ( var product in productVMs )
            {
                if ( SetFromCache( product ) )
                {
                    continue;
                }

                images.Add( product );
            }

            // Cancels the previous background load, if there is one, before creating a new source,
            // so only the newest call keeps rendering; a render already under way still finishes.
            tokenSource?.Cancel();
            tokenSource = new CancellationTokenSource();

            CancellationToken token = tokenSource.Token;

            // Passing the token to StartNew means the task never starts if a later call cancels it
            // first. The lambda captures the local list and token, not the fields that later calls
            // replace.
            Task.Factory.StartNew( () =>
            {
                LoadImages( images, qbaseClass, token );
            }, token );
        }

        public void ChangeProductImage( ProductVM productVM, uint qbaseClass )
        {
            // Removing the entry first makes the image render anew instead of coming from the
            // cache. This runs synchronously on the calling thread and does not use the background
            // token.
            RemoveFromCache( productVM );
            notLoadedImages = new List<ProductVM> { productVM };
            LoadImages( qbaseClass );
        }

        public void ClearCache()
        {
            // Assigns a fresh empty dictionary, so later lookups miss and every product is
            // rendered again.
            imgCache = new ConcurrentDictionary<string, BitmapImage>();
        }

        private static BitmapImage GetImageFromServer( ProductVM productVM, uint qbaseClass )
        {
            MemoryStream ms = new MemoryStream();
            C3dGeometry qModel = new C3dGeometry();
            // Thumbnails are always rendered at 100 × 100 pixels; the sizes are cast to short for
            // drawPng.
            System.Drawing.Size size = new System.Drawing.Size( 100, 100 );
            bool success = false;
            try
            {
                // Drawing happens only when the geometry could be loaded; otherwise success stays
                // false and the method returns null.
                if ( GetProductGeometry( productVM, ref qModel, qbaseClass ) )
                {
                    System.Drawing.Color backgroundColor = MCCommonUtils.GetQModelBackgroundColor();
                    qModel.setRenderBkgColor( (short)backgroundColor.R, (short)backgroundColor.G, (short)backgroundColor.B );
                    qModel.setDefaultViewDirection();
                    success = qModel.drawPng( ref ms, (short)size.Width, (short)size.Height );
                }
            }
            catch ( System.AccessViolationException ) {}

            var bitmapImg = new BitmapImage();

            if ( success )
            {
                using ( ms )
                {
                    bitmapImg.BeginInit();
                    bitmapImg.StreamSource = ms;
                    // OnLoad makes EndInit read the whole stream into the image, which lets the
                    // stream be disposed when the using block ends.
                    bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImg.EndInit();
                    // Freezing makes the bitmap usable from threads other than the background
                    // thread that created it, such as the UI thread that shows ThumbnailImage.
                    bitmapImg.Freeze();
                }
            }
            else
            {
                bitmapImg = null;
            }

            return bitmapImg;
        }

        private static void LoadFromServer( ProductVM productVm, uint qbaseClass )
        {
            // A null result from a failed render is still cached and assigned, so the product is
            // not rendered again until its entry is removed or the cache is cleared.
            var bitMapImg = GetImageFromServer( productVm, qbaseClass );
            Instance.AddImageToCache( productVm.ID, bitMapImg );
            productVm.ThumbnailImage = bitMapImg;
        }
        
        private static bool GetProductGeometry( ProductVM productVm, ref C3dGeometry geometry, uint qbaseClass )
        {
            // Becomes true as soon as the model is loaded into the geometry; the dimension steps
            // that follow cannot set it back to false.
            bool result = false;
            var modelName = GetModelName( productVm );
            if ( !string.IsNullOrEmpty( modelName ) )
            {
                var qController = QbaseController.Current;
                if ( qController != null && qController.IsInitialized )
                {
                    // The lock covers the database read, setQModel and the dimension updates, but
                    // the drawPng call in GetImageFromServer runs outside it.
                    lock ( Locker )
                    {
                        // Read model into geometry controller
                        var buffer = new MemoryStream();
                        qController.Get3DGeometry( modelName, ref buffer );
                        if ( geometry.setQModel( ref buffer ) )
                        {
                            result = true;
                            // Set Qmodel product dimension 
                            // Check if the product has dimension attribute, if we dont find it we dont do anything
                            // If we find it, we read all other dimesions for the product and set them to the qmodel.
                            if ( productVm.Product.TryGetAttribute( nameof(ProductAttributeId.Dimensions), out var dimensionAttrib ) )
                            {
                                ProductAttribute directoryAttrib = null;
                                bool directoryFound = false;
                                // Products for which IsNotSModeTwo holds, outside the five package
                                // and accessory classes, take DirectoryPN from the product itself;
                                // all others take it from a variant.
                                if ( productVm.Product.IsNotSModeTwo() && qbaseClass != MCCommonUtils.PackageModule &&
                                     qbaseClass != MCCommonUtils.AccessoryType &&
                                     qbaseClass != MCCommonUtils.AccessoryGroup && 
                                     qbaseClass != MCCommonUtils.AccessoryFamily &&
                                     qbaseClass != MCCommonUtils.PackageFamily  )
                                {
                                    directoryFound = productVm.Product.TryGetAttribute( nameof(ProductAttributeId.DirectoryPN), out directoryAttrib );
                                }
                                else            // look at the variant
                                {
                                    // The order of preference is the currently selected variant,
                                    // then the first ID in the Variants attribute read into a
                                    // fresh template, then the product's own DirectoryPN when that
                                    // list is empty. If the product has no Variants attribute at
                                    // all, directoryFound stays false and no dimensions are
                                    // applied.
                                    if ( productVm.CurrentVariantVM != null )
                                    {
                                        var variant = productVm.CurrentVariantVM.Variant;
                                        directoryFound = variant.TryGetAttribute( nameof(ProductAttributeId.DirectoryPN), out directoryAttrib );
                                    }
                                    else
                                    {
                                        if ( productVm.Product.TryGetAttribute( nameof(ProductAttributeId.Variants), out ProductAttribute variantsAttr ) )
                                        {
                                            var variantsStr = variantsAttr.GetValue<List<string>>();

                                            if ( variantsStr != null && variantsStr.Count > 0 )
                                            {
                                                VariantFactory factory = new VariantFactory();
                                                var newVariant = factory.GetVariantTemplate(qbaseClass, productVm.Product );
                                                // Only variantsStr[0] is read; for Variants ["A",
                                                // "B"] the directory comes from variant A.
                                                qController.ReadVariant(qbaseClass, variantsStr[0], newVariant );
                                                directoryFound = newVariant.TryGetAttribute(nameof(ProductAttributeId.DirectoryPN), out directoryAttrib);
                                            }
                                            else
                                            {
                                                directoryFound = productVm.Product.TryGetAttribute( nameof(ProductAttributeId.DirectoryPN), out directoryAttrib );
                                            }
                                        }
                                    }
                                }

                                if ( directoryFound )
                                {
                                    // Dimensions are applied only when a DirectoryPN was found.
                                    // The Dimensions value is passed as a string together with
                                    // that attribute, and the result gives the name/value pairs.
                                    var modelDims = productVm.Product.UpdateDimensionsWithoutDescs( directoryAttrib, dimensionAttrib.GetValue<string>() );

                                    foreach ( var dim in modelDims )
                                    {
                                        // The returned flag is not acted on; a failed set neither
                                        // stops the loop nor changes the result.
                                        if ( geometry.setQmodelParameterValue( dim.Name, dim.Value ) )
                                        {

                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            return result;
        }

        private static string GetModelName( ProductVM productVm )
        {
            productVm.Product.TryGetAttribute( nameof(ProductAttributeId.FrontView), out var modelNameAttr );
            // Only a FrontView attribute whose value is null or empty falls back to IsometricMesh.
            // The returned name may still be null or empty, which GetProductGeometry treats as
            // having no model.
            if ( modelNameAttr != null && ( modelNameAttr.GetValue<string>() == null || modelNameAttr.GetValue<string>() == string.Empty ) )
            {
                productVm.Product.TryGetAttribute( nameof(ProductAttributeId.IsometricMesh), out modelNameAttr );
            }

            // Base image on database 
            return modelNameAttr?.GetValue<string>();
        }

        // Check the cache if the image is already loaded. If it is, it sets it on the product and returns true, if not it returns false.
        private bool SetFromCache( ProductVM productVm )
        {
            // A hit sets the thumbnail even when the cached value is null.
            if ( !imgCache.TryGetValue( productVm.ID, out BitmapImage image ) )
            {
                return false;
            }

            productVm.ThumbnailImage = image;
            return true;
        }

        private void RemoveFromCache( ProductVM productVm )
        {
            // A missing key is ignored.
            imgCache.TryRemove( productVm.ID, out BitmapImage image );
        }

        private void LoadImages( List<ProductVM> products, uint qbaseClass, CancellationToken token )
        {
            foreach ( var productVM in products )
            {
                // Cancellation is checked before each product, so a cancelled load stops after the
                // render that is under way.
                if ( !token.IsCancellationRequested )
                {
                    LoadFromServer( productVM, qbaseClass );
                }
                else
                {
                    break;
                }
            }
        }

        private void LoadImages( uint qbaseClass )
        {
            // Walks whatever list notLoadedImages holds at call time, with no cancellation.
            foreach ( var productVM in notLoadedImages )
            {
                LoadFromServer( productVM, qbaseClass );
            }
        }
    }
}
