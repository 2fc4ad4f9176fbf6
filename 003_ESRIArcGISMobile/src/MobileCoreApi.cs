/*
 * Declares the P/Invoke surface over the native mobile core library: map caches, workspaces,
 * layers and geo-transformations; maps, screen converters and label engines; feature layers,
 * cursors, features and attribute values; renderers, domains and segmentors; and drawing objects
 * such as pens, brushes, fonts, images and canvases. Native objects travel as IntPtr handles that
 * Create or Get functions return and that matching Release, Delete or Free functions take back.
 * The static constructor loads the library before any binding runs. Native strings are copied out
 * with Marshal.PtrToStringUni, and feature, default-value and domain attributes share one
 * converter that yields DBNull.Value when a value can't be read.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Native;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// <para>This class provides access to mobile core application programming interface.</para>
    /// ;<para>Following table outlines mapping between .NET and native field types: </para>
    /// <para>long -> __int64</para><para>int -> __int32</para><para>short -> short</para>
    /// <para>float -> float</para><para>double -> double</para><para>System.Drawing.Point -> POINT</para>
    /// <para>System.Drawing.Rectangle -> CoreRect</para><para>string -> wchar_t*</para><para>System.Drawing.Image -> IMAGE_HANDLE</para>
    /// <para>void* -> void*</para><para>UInt32 -> unsigned __int32</para><para>byte[] -> __int32, unsigned char*</para><para>IEnumerator -> CELL_ITERATOR_HANDLE</para>
    /// <para>GeometryHandle -> GEOMETRY_HANDLE</para><para>FeatureHandle -> FEATURE_HANDLE</para><para>AttributeHandle -> ATTRIBUTE_HANDLE</para>
    /// <para>ConverterHandle -> CONVERTER_HANDLE</para>
    /// </summary>
    internal static class MobileCoreApi
    {
        /// <summary>
        /// Because the class has an explicit static constructor, the runtime runs it before the
        /// first call to any static method here, extern ones included, so the core is loaded before
        /// any DllImport entry point is resolved. Reading c_mobileCoreDllName alone does not
        /// trigger it, since a const is inlined at the use site.
        /// </summary>
        static MobileCoreApi()
        {
            WindowsApi.LoadCore(c_mobileCoreDllName);  //ensure mobile core is loaded; static constructor is only invoked once and is thread safe                        
        }

        /// <summary>
        /// Every DllImport in this class names this constant, so all bindings resolve against the
        /// one library that the static constructor loads; changing it changes the target of every
        /// entry point at once.
        /// </summary>
        internal const string c_mobileCoreDllName = "ESRIMobileCore.dll";

        #region Color Structure

        /// <summary>
        /// Sequential layout makes the marshaler lay out the fields in declaration order. Because
        /// CoreColor is a class, passing it by value hands the native side a pointer to a marshaled
        /// copy. The bool field makes the type non-blittable, so the copy is made on every call,
        /// and changes made natively come back only where a parameter is marked [In, Out], as the
        /// Query functions below are.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class CoreColor
        {
            /// <summary>
            /// The native layout follows the field order red, green, blue, alpha, then chroma;
            /// reordering these fields changes what the native side reads at each offset.
            /// </summary>
            byte m_red;
            byte m_green;
            byte m_blue;
            byte m_alpha;
            /// <summary>
            /// U1 marshals chroma as a single byte, zero for false and one for true, instead of the
            /// default four-byte Win32 BOOL, which keeps the whole record at one byte per field.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            bool m_chroma;

            /// <summary>
            /// Leaves every field at its default, that is zero color channels, zero alpha and
            /// chroma false; this form suits an instance that a Query call is meant to fill.
            /// </summary>
            public CoreColor()
            {
            }

            /// <summary>
            /// Copies all four channels from the System.Drawing color and sets chroma to true; for
            /// example Color.Red yields red 255, green 0, blue 0, alpha 255 and chroma true.
            /// </summary>
            public CoreColor(Color color)
            {
                m_red = color.R;
                m_green = color.G;
                m_blue = color.B;
                m_alpha = color.A;
                m_chroma = true;
            }

            /// <summary>
            /// Takes only red, green and blue from the color and ignores its own alpha, so a caller
            /// can pair any color with an explicit alpha and chroma flag.
            /// </summary>
            public CoreColor(Color color, byte alpha, bool chroma)
            {
                m_red = color.R;
                m_green = color.G;
                m_blue = color.B;
                m_alpha = alpha;
                m_chroma = chroma;
            }

            /// <summary>
            /// Fixes alpha at 255 and chroma at true, so CoreColor(10, 20, 30) matches
            /// CoreColor(Color.FromArgb(255, 10, 20, 30)).
            /// </summary>
            public CoreColor(byte red, byte green, byte blue)
            {
                m_red = red;
                m_green = green;
                m_blue = blue;
                m_alpha = 255;
                m_chroma = true;
            }

            /// <summary>
            /// Sets all five fields directly, with no defaults applied.
            /// </summary>
            public CoreColor(byte red, byte green, byte blue, byte alpha, bool chroma)
            {
                m_red = red;
                m_green = green;
                m_blue = blue;
                m_alpha = alpha;
                m_chroma = chroma;
            }

            /// <summary>
            /// The setters store values as given; the byte type alone keeps each channel in the
            /// range 0 to 255, and nothing links alpha to chroma.
            /// </summary>
            public byte Red
            {
                get { return m_red; }
                set { m_red = value; }
            }

            public byte Green
            {
                get { return m_green; }
                set { m_green = value; }
            }

            public byte Blue
            {
                get { return m_blue; }
                set { m_blue = value; }
            }

            public byte Alpha
            {
                get { return m_alpha; }
                set { m_alpha = value; }
            }

            public bool Chroma
            {
                get { return m_chroma; }
                set { m_chroma = value; }
            }
        }

        #endregion

        #region Utility

        [DllImport(c_mobileCoreDllName)]
        internal static extern int GetDPI();

        /// <summary>
        /// The angle is passed by reference with [In, Out], so the native function reads and may
        /// overwrite the caller's variable; the one-byte bool return reports success, and release
        /// travels as a one-byte flag.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool QueryFontRotationAngle([In, Out] ref double angle, IntPtr gdiFontHandle, [MarshalAs(UnmanagedType.U1)]bool release);

        /// <summary>
        /// Both hdc and imageHandle are raw pointers that this binding passes through unchanged;
        /// the CoreEnvelope gives the rectangle that the call receives.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void OutputImageToDevice(IntPtr hdc, IntPtr imageHandle, CoreEnvelope rect);

        #endregion

        #region MobileServiceCacheHandle

        /// <summary>
        /// The EntryPoint settings in this region bind managed names that start with
        /// MobileServiceCache_ to native exports that start with MapCache_; renaming a managed
        /// method is harmless, but the EntryPoint string must match the export exactly. The crypto
        /// handle parameter takes the kind of handle that MSCrypto_Create returns.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Create")]
        internal static extern IntPtr MobileServiceCache_Create(IntPtr cryptoHandle);

        /// <summary>
        /// CharSet.Unicode with LPWStr passes the path as a null-terminated UTF-16 string valid
        /// only for the duration of the call. The byte array is pinned and passed as a pointer to
        /// its first element with no length attached, so size must not exceed data.Length.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Initialize", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool MobileServiceCache_Initialize(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string storagePath, byte[] data, int size);

        /// <summary>
        /// The native return value is marshaled as the underlying integer of OpenResult, so the
        /// enum values must match what the export returns.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Open", CharSet = CharSet.Unicode)]
        internal static extern OpenResult MobileServiceCache_Open(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string storagePath);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetChecksum")]
        internal static extern uint MobileServiceCache_GetChecksum(IntPtr handle);

        /// <summary>
        /// Declared to return IntPtr rather than string because a string return type would make the
        /// marshaler free the native buffer with CoTaskMemFree after copying; returning the raw
        /// pointer leaves ownership with the native side.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetCoordinateSystem")]
        static extern IntPtr MobileServiceCache_GetCoordinateSystemIntPtr(IntPtr handle);
        /// <summary>
        /// Marshal.PtrToStringUni copies UTF-16 characters up to the first null into a new managed
        /// string, and returns null when the native pointer is zero. The same pattern recurs in
        /// every string getter below.
        /// </summary>
        internal static string MobileServiceCache_GetCoordinateSystem(IntPtr handle)
        {
            return Marshal.PtrToStringUni(MobileServiceCache_GetCoordinateSystemIntPtr(handle));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetMapName")]
        static extern IntPtr MobileServiceCache_GetMapNameIntPtr(IntPtr handle);
        /// <summary>
        /// Follows the same copy-and-leave-ownership pattern as the coordinate system getter above.
        /// </summary>
        internal static string MobileServiceCache_GetMapName(IntPtr handle)
        {
            return Marshal.PtrToStringUni(MobileServiceCache_GetMapNameIntPtr(handle));
        }

        /// <summary>
        /// The envelope argument is marked [In, Out] so that the values the native side writes
        /// reach the object the caller passed in; the full extent query below works the same way.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_QueryInitialExtent")]
        internal static extern void MobileServiceCache_QueryInitialExtent(IntPtr handle, [In, Out] Envelope envelope);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_QueryFullExtent")]
        internal static extern void MobileServiceCache_QueryFullExtent(IntPtr handle, [In, Out] Envelope envelope);

        /// <summary>
        /// Count and indexed getter form a pair: callers read the count and then fetch each handle
        /// by index. The geo-transformation and layer pairs that follow use the same shape.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetWorkspaceCount")]
        internal static extern int MobileServiceCache_GetWorkspaceCount(IntPtr handle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetWorkspace")]
        internal static extern IntPtr MobileServiceCache_GetWorkspace(IntPtr handle, int index);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetGeoTransformationCount")]
        internal static extern int MobileServiceCache_GetGeoTransformationCount(IntPtr handle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetGeoTransformation")]
        internal static extern IntPtr MobileServiceCache_GetGeoTransformation(IntPtr handle, int index);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetLayerCount")]
        internal static extern int MobileServiceCache_GetLayerCount(IntPtr handle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_GetLayer")]
        internal static extern IntPtr MobileServiceCache_GetLayer(IntPtr handle, int index);

        /// <summary>
        /// Each origin and scale query writes a double through the caller's variable, so the caller
        /// must declare and pass a local by reference and read it after the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_QueryXOrigin")]
        internal static extern void MobileServiceCache_QueryXOrigin(IntPtr handle, [In, Out] ref double xOrigin);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_QueryYOrigin")]
        internal static extern void MobileServiceCache_QueryYOrigin(IntPtr handle, [In, Out] ref double yOrigin);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_QueryXYScaleFactor")]
        internal static extern void MobileServiceCache_QueryXYScaleFactor(IntPtr handle, [In, Out] ref double scale);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertDistanceToInt")]
        internal static extern void MobileServiceCache_ToInt(IntPtr handle, [In, Out] ref int result, ref double distance);

        /// <summary>
        /// Here the integer distance goes in by value and the double result comes back through the
        /// ref parameter.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertDistanceToDouble")]
        internal static extern void MobileServiceCache_ToDouble(IntPtr handle, [In, Out] ref double result, int distance);

        /// <summary>
        /// Both input coordinates travel by reference; only the CoreCoordinate is marked [In, Out]
        /// for the result.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertCoordinateToInt")]
        internal static extern void MobileServiceCache_ToInt(IntPtr handle, [In, Out] ref CoreCoordinate result, ref double x, ref double y);

        /// <summary>
        /// The argument order is reversed from the ToInt coordinate overload: the two doubles come
        /// first as results and the CoreCoordinate comes last as input.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertCoordinateToDouble")]
        internal static extern void MobileServiceCache_ToDouble(IntPtr handle, [In, Out] ref double x, [In, Out] ref double y, ref CoreCoordinate coordinate);

        /// <summary>
        /// The first envelope parameter receives the converted result and the second is the input,
        /// the reverse of the order most APIs use.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertEnvelopeToInt")]
        internal static extern void MobileServiceCache_ToInt(IntPtr handle, [In, Out] CoreEnvelope result, Envelope envelope);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_ConvertEnvelopeToDouble")]
        internal static extern void MobileServiceCache_ToDouble(IntPtr handle, [In, Out] Envelope result, CoreEnvelope envelope);

        /// <summary>
        /// Flush, Close and Delete each take only the cache handle. A handle passed to Delete must
        /// not be used again by any binding in this class.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Flush")]
        internal static extern void MobileServiceCache_Flush(IntPtr handle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Close")]
        internal static extern void MobileServiceCache_Close(IntPtr handle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MapCache_Delete")]
        internal static extern void MobileServiceCache_Delete(IntPtr handle);

        #endregion

        #region MapHandle

        /// <summary>
        /// Size and inchUnitFactor travel by reference, so the caller must pass variables rather
        /// than values; the returned IntPtr is the map handle that every other Map_ function takes
        /// first and that Map_Delete takes back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Map_Create(ref Size size, Envelope fullExtent, ref double inchUnitFactor);

        /// <summary>
        /// The CoreColor travels as an in-only copy, so nothing the native side writes into it
        /// would reach the caller; use the Query variant below to read the color.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetBackgroundColor(IntPtr mapHandle, CoreColor color);

        /// <summary>
        /// [In, Out] copies the marshaled CoreColor back after the call, which is what makes the
        /// values written by the native side visible in the managed instance.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QueryBackgroundColor(IntPtr mapHandle, [In, Out] CoreColor color);
        
        /// <summary>
        /// Size goes in by reference; the one-byte bool return reports whether the native side
        /// accepted the size.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_SetSize(IntPtr mapHandle, ref Size size);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QuerySize(IntPtr mapHandle, [In, Out] ref Size size);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_Clear(IntPtr mapHandle);

        /// <summary>
        /// Returns a one-byte success flag. The useExtended flag taken by the canvas, image copy
        /// and overlay functions below chooses between the normal and the extended image.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_SetExtendedImage(IntPtr mapHandle, IntPtr imageHandle);

        /// <summary>
        /// The returned canvas handle is an IntPtr whose later release is not handled by this
        /// binding.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Map_CreateCanvas(IntPtr mapHandle, [MarshalAs(UnmanagedType.U1)]bool useExtended);

        /// <summary>
        /// Copies the area given by rect into a new image and returns its handle as an IntPtr.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Map_CreateImageCopy(IntPtr mapHandle, CoreEnvelope rect, [MarshalAs(UnmanagedType.U1)]bool useExtended);

        /// <summary>
        /// Image and canvas overlays take the same color, rectangle and useExtended arguments,
        /// differing only in whether the source is an image handle or a canvas handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_OverlayImage(IntPtr mapHandle, IntPtr image, CoreColor color, CoreEnvelope rect, [MarshalAs(UnmanagedType.U1)]bool useExtended);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_OverlayImageFromCanvas(IntPtr mapHandle, IntPtr canvas, CoreColor color, CoreEnvelope rect, [MarshalAs(UnmanagedType.U1)]bool useExtended);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetFullExtent(IntPtr mapHandle, Envelope envelope);

        /// <summary>
        /// Unlike Map_SetFullExtent, this setter reports a one-byte success flag.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_SetCurrentExtent(IntPtr mapHandle, Envelope envelope);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QueryCurrentExtent(IntPtr mapHandle, [In, Out] Envelope envelope);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QueryRotatedExtent(IntPtr mapHandle, [In, Out] Envelope envelope);

        /// <summary>
        /// The scale goes in by reference even though it is a setter; the rotation angle setter
        /// below is declared the same way.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetScale(IntPtr mapHandle, ref double scale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QueryScale(IntPtr mapHandle, [In, Out] ref double scale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetRotationAngle(IntPtr mapHandle, ref double angle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_QueryRotationAngle(IntPtr mapHandle, [In, Out] ref double angle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetOptimizedRedraw(IntPtr mapHandle, [MarshalAs(UnmanagedType.Bool)]bool optimized);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetOptimizedRedraw(IntPtr mapHandle);

        /// <summary>
        /// The offsets dx and dy are integer distances passed by value; the one-byte bool return is
        /// the result of the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_Pan(IntPtr mapHandle, int dx, int dy);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetUseRotatedText(IntPtr mapHandle, [MarshalAs(UnmanagedType.Bool)]bool rotated);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetUseRotatedText(IntPtr mapHandle);

        /// <summary>
        /// The flag goes in as a single byte; the getter below returns it, and
        /// Map_GetDrawingCanceledRef returns a separate raw pointer.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetDrawingCanceled(IntPtr mapHandle, [MarshalAs(UnmanagedType.U1)]bool enabled);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetDrawingCanceled(IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Map_GetDrawingCanceledRef(IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetRefreshEnabled(IntPtr mapHandle, [MarshalAs(UnmanagedType.U1)]bool enabled);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetRefreshEnabled(IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetImageCacheEnabled(IntPtr mapHandle, [MarshalAs(UnmanagedType.U1)]bool enabled);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetImageCacheEnabled(IntPtr mapHandle);

        /// <summary>
        /// The setter takes a plain int while the getter returns a RenderStatus, so a caller that
        /// sets from the enum must cast it to int.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetRenderStatus(IntPtr mapHandle, int status);

        [DllImport(c_mobileCoreDllName)]
        internal static extern RenderStatus Map_GetRenderStatus(IntPtr mapHandle);
        
        /// <summary>
        /// The distance goes in by reference and the screen distance comes back as the int return
        /// value.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Map_ConvertDistanceToScreen(IntPtr mapHandle, ref double distance);

        /// <summary>
        /// Point here is System.Drawing.Point because of the alias at the top of the file; it is
        /// blittable, so [In, Out] ref passes the caller's variable directly and the native side
        /// writes into it.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertPointToScreen(IntPtr mapHandle, [In, Out] ref Point point, ref double x, ref double y);

        /// <summary>
        /// Same argument shape as the call above, binding to a separate export whose name marks it
        /// as the no-rotation form.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertPointToScreenNoRotation(IntPtr mapHandle, [In, Out] ref Point point, ref double x, ref double y);

        /// <summary>
        /// The first envelope receives the screen rectangle and the second is the map extent that
        /// goes in; useRotation travels as a flag argument.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertRectToScreen(IntPtr mapHandle, [In, Out] CoreEnvelope rect, Envelope extent, 
            [MarshalAs(UnmanagedType.Bool)]bool useRotation);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertDistanceToMap(IntPtr mapHandle, [In, Out] ref double distance, int screenDistance);

        /// <summary>
        /// The screen point is the input and the two doubles are written back; this is the reverse
        /// of Map_ConvertPointToScreen.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertPointToMap(IntPtr mapHandle, [In, Out] ref double x, [In, Out] ref double y, ref Point point);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_ConvertRectToMap(IntPtr mapHandle, [In, Out] Envelope extent, CoreEnvelope rect, 
            [MarshalAs(UnmanagedType.Bool)]bool useRotation);
        
        /// <summary>
        /// The offset goes in by reference and rect is the area passed to the native call; hdc is a
        /// device context that the caller owns.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_DrawOffscreenImage(IntPtr mapHandle, IntPtr hdc, ref Point offset, CoreEnvelope rect);

        /// <summary>
        /// After this call the map handle must not be passed to any other Map_ binding.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_Delete(IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Map_GetDirectRendering(IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Map_SetDirectRendering(IntPtr mapHandle, [MarshalAs(UnmanagedType.Bool)]bool directRendering);
       
        #endregion

        #region ConverterHandle

        /// <summary>
        /// The raw pointer is kept private so that callers receive a typed ScreenConverterHandle
        /// instead of a bare IntPtr.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "ScreenConverter_Create")]
        static extern IntPtr ScreenConverter_CreateIntPtr(IntPtr mapHandle, IntPtr cacheHandle);
        /// <summary>
        /// Wraps the returned pointer through ScreenConverterHandle's explicit conversion from
        /// IntPtr; the map and cache handles are passed through unchanged.
        /// </summary>
        internal static ScreenConverterHandle ScreenConverter_Create(IntPtr mapHandle, IntPtr cacheHandle)
        {
            return (ScreenConverterHandle)ScreenConverter_CreateIntPtr(mapHandle, cacheHandle);
        }

        /// <summary>
        /// SetFringe sends the envelope in; QueryFringe marks it [In, Out] so that the values the
        /// native side writes come back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void ScreenConverter_SetFringe(IntPtr converterHandle, CoreEnvelope fringe);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void ScreenConverter_QueryFringe(IntPtr converterHandle, [In, Out]CoreEnvelope fringe);

        /// <summary>
        /// The coordinate goes in by reference and the screen point is written back; the one-byte
        /// bool return is the converter's result.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ScreenConverter_ConvertPoint(IntPtr converterHandle, [In, Out] ref Point point, ref CoreCoordinate coordinate);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool ScreenConverter_ConvertRectangle(IntPtr converterHandle, [In, Out]CoreEnvelope rect, CoreEnvelope extent);

        /// <summary>
        /// The coordinate array is passed as a pointer to its first element, and count must not
        /// exceed its length because no length is passed with it. Each geometry conversion returns
        /// a new native handle as an IntPtr.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr ScreenConverter_ConvertMultipoint(IntPtr converterHandle, CoreCoordinate[] coordinates, int count);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr ScreenConverter_ConvertPolyline(IntPtr converterHandle, CoreCoordinate[] coordinates, int count);

        /// <summary>
        /// coordCount counts entries in coordinates and partCount counts entries in parts; each
        /// array travels without its own length.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr ScreenConverter_ConvertPolygon(IntPtr converterHandle, CoreCoordinate[] coordinates, int coordCount, int[] parts, int partCount);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void ScreenConverter_Release(IntPtr converterHandle);

        #endregion

        #region LabelEngine

        /// <summary>
        /// The engine handle returned here is the first argument of every LabelEngine_ function and
        /// is handed to FeatureLayer_DrawLabels.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr LabelEngine_Create();

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr LabelEngine_GetLabelTrackerInterface(IntPtr labelEngineHandle);

        /// <summary>
        /// buffer is an integer passed with the rectangle; the one-byte bool return is the outcome.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool LabelEngine_AddBarrier(IntPtr labelEngineHandle, CoreEnvelope rect, int buffer);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool LabelEngine_AddRotatedBarrier(IntPtr labelEngineHandle, CoreEnvelope rect, ref double angle, int buffer);

        /// <summary>
        /// The barrier array travels as a pointer to its first element, so count must not exceed
        /// the array's length.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool LabelEngine_AddCellBarrier(IntPtr labelEngineHandle, CoreEnvelope[] list, int count, int buffer);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void LabelEngine_Release(IntPtr labelEngineHandle);

        #endregion      

        #region WorkspaceHandle

        /// <summary>
        /// Workspace string getters follow the pointer-copy pattern used for the cache names; the
        /// handles come from MobileServiceCache_GetWorkspace.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "Workspace_GetName")]
        static extern IntPtr Workspace_GetNameIntPtr(IntPtr workspaceHandle);
        internal static string Workspace_GetName(IntPtr workspaceHandle)
        {
            return Marshal.PtrToStringUni(Workspace_GetNameIntPtr(workspaceHandle));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "Workspace_GetVersionName")]
        static extern IntPtr Workspace_GetVersionNameIntPtr(IntPtr workspaceHandle);
        internal static string Workspace_GetVersionName(IntPtr workspaceHandle)
        {
            return Marshal.PtrToStringUni(Workspace_GetVersionNameIntPtr(workspaceHandle));
        }

        /// <summary>
        /// Property names and values are fetched by the same index, so the name and value at one
        /// index form a pair.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Workspace_GetPropertyCount(IntPtr workspaceHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Workspace_GetPropertyName")]
        static extern IntPtr Workspace_GetPropertyNameIntPtr(IntPtr workspaceHandle, int index);
        internal static string Workspace_GetPropertyName(IntPtr workspaceHandle, int index)
        {
            return Marshal.PtrToStringUni(Workspace_GetPropertyNameIntPtr(workspaceHandle, index));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "Workspace_GetPropertyValue")]
        static extern IntPtr Workspace_GetPropertyValueIntPtr(IntPtr workspaceHandle, int index);
        internal static string Workspace_GetPropertyValue(IntPtr workspaceHandle, int index)
        {
            return Marshal.PtrToStringUni(Workspace_GetPropertyValueIntPtr(workspaceHandle, index));
        }

        #endregion       

        #region GeoTransformationHandle

        [DllImport(c_mobileCoreDllName, EntryPoint = "GeoTransformation_GetName")]
        static extern IntPtr GeoTransformation_GetNameIntPtr(IntPtr handle);
        internal static string GeoTransformation_GetName(IntPtr handle)
        {
            return Marshal.PtrToStringUni(GeoTransformation_GetNameIntPtr(handle));
        }

        /// <summary>
        /// Three values come back by reference in one call: the type, the direction flag as one
        /// byte, and paramCount. paramCount gives the number of doubles the parameters query below
        /// needs.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void GeoTransformation_QueryInfo(IntPtr handle, [In, Out] ref GeoTransformationType type,
            [In, Out, MarshalAs(UnmanagedType.U1)] ref bool forward, [In, Out] ref int paramCount);

        /// <summary>
        /// The array is passed with no length, so the caller must allocate it before the call with
        /// room for paramCount doubles.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void GeoTransformation_QueryParameters(IntPtr handle, [In, Out] double[] parameters);

        #endregion       
   
        #region LayerHandle

        /// <summary>
        /// Both IDs are plain ints read from the layer handle that MobileServiceCache_GetLayer
        /// returns.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Layer_GetID(IntPtr layerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Layer_GetWorkspaceID(IntPtr layerHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Layer_GetName")]
        static extern IntPtr Layer_GetNameIntPtr(IntPtr layerHandle);
        internal static string Layer_GetName(IntPtr layerHandle)
        {
            return Marshal.PtrToStringUni(Layer_GetNameIntPtr(layerHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Layer_QueryExtent(IntPtr layerHandle, [In, Out] Envelope extent);

        /// <summary>
        /// Both ends of the range are written back through the caller's variables in one call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Layer_QueryScaleRange(IntPtr layerHandle, [In, Out] ref double minScale, [In, Out] ref double maxScale);

        /// <summary>
        /// Transparency is a 16-bit value here and in the MapLayer_ setter and getter below.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern short Layer_GetTransparency(IntPtr layerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern LayerType Layer_GetLayerType(IntPtr layerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern EditingType Layer_GetEditingType(IntPtr layerHandle);
        
        /// <summary>
        /// The name is spelled as declared, so it must keep matching the native export exactly.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Layer_GetDefaultVibility(IntPtr layerHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Layer_GetVersionName")]
        static extern IntPtr Layer_GetVersionNameIntPtr(IntPtr layerHandle);
        internal static string Layer_GetVersionName(IntPtr layerHandle)
        {
            return Marshal.PtrToStringUni(Layer_GetVersionNameIntPtr(layerHandle));
        }

        /// <summary>
        /// The version name goes in as a UTF-16 string valid only during the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        internal static extern void Layer_SetVersionName(IntPtr layerHandle, [MarshalAs(UnmanagedType.LPWStr)] string versionName);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Layer_GetIsVersioned(IntPtr layerHandle);

        /// <summary>
        /// Takes the offset as uint; Layer_GetData below calls this first to learn the size of the
        /// data stored at an offset.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        static extern int Layer_ReadDataSize(IntPtr layerHandle, uint offset);

        /// <summary>
        /// The buffer is pinned and filled in place; the return value is the number of bytes read,
        /// which Layer_GetData compares with the requested size.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        static extern int Layer_ReadData(IntPtr layerHandle, [In, Out] byte[] data, uint offset, int size);
        /// <summary>
        /// Reads variable-length data stored in a layer at a given offset in two steps: first the
        /// size recorded at the offset, then the bytes that follow a four-byte header. It returns
        /// null if the size is zero or negative or if fewer bytes come back than requested.
        /// ConvertAttributeToObject calls it with an offset that began as a uint, so the cast back
        /// to uint keeps the value unchanged.
        /// </summary>
        internal static byte[] Layer_GetData(IntPtr layerHandle, long offset)
        {
            // The size is read at the original offset, before the header is skipped.
            int size = Layer_ReadDataSize(layerHandle, (uint)offset);
            if (size <= 0)
                return null;
            // The offset moves past the four-byte header before reading, so with an offset of 100
            // and a size of 12, the bytes are read from offset 104.
            offset += 4;//FIELD_HEADER length
            byte[] data = new byte[size];
            // A short read is treated as failure and the partial buffer is dropped rather than
            // returned.
            if (Layer_ReadData(layerHandle, data, (uint)offset, size) != size)
                return null;
            return data;
        }

        #endregion

        #region FeatureLayerHandle

        /// <summary>
        /// The layer string getters in this region all copy the native UTF-16 text into new managed
        /// strings and leave the native buffers alone.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetFeatureClassName")]
        static extern IntPtr FeatureLayer_GetFeatureClassNameIntPtr(IntPtr featureLayerHandle);
        internal static string FeatureLayer_GetFeatureClassName(IntPtr featureLayerHandle)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetFeatureClassNameIntPtr(featureLayerHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_SetAllowDuplicateLabels(IntPtr featureLayerHandle, [MarshalAs(UnmanagedType.U1)]bool allowDuplicateLabels);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_GetAllowDuplicateLabels(IntPtr featureLayerHandle);

        /// <summary>
        /// The extent argument is the area checked, and the answer comes back as a one-byte bool.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_IsDataCached(IntPtr featureLayerHandle, Envelope extent);

        /// <summary>
        /// The count is returned directly, and a handle is written through missingAreasHandle; that
        /// handle is the kind FeatureLayer_FreeMissingDataAreas takes.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_QueryMissingDataAreas(IntPtr featureLayerHandle, [In, Out]ref IntPtr missingAreasHandle, Envelope extent);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_FreeMissingDataAreas(IntPtr missingAreasHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern GeometryType FeatureLayer_GetGeometryType(IntPtr featureLayerHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetFidColumnName")]
        static extern IntPtr FeatureLayer_GetFidColumnNameIntPtr(IntPtr featureLayerHandle);
        internal static string FeatureLayer_GetFidColumnName(IntPtr featureLayerHandle)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetFidColumnNameIntPtr(featureLayerHandle));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetGeometryColumnName")]
        static extern IntPtr FeatureLayer_GetGeometryColumnNameIntPtr(IntPtr featureLayerHandle);
        internal static string FeatureLayer_GetGeometryColumnName(IntPtr featureLayerHandle)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetGeometryColumnNameIntPtr(featureLayerHandle));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetDisplayColumnName")]
        static extern IntPtr FeatureLayer_GetDisplayColumnNameIntPtr(IntPtr featureLayerHandle);
        internal static string FeatureLayer_GetDisplayColumnName(IntPtr featureLayerHandle)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetDisplayColumnNameIntPtr(featureLayerHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetFieldCount(IntPtr featureLayerHandle);

        /// <summary>
        /// The native value is marshaled as the underlying integer of NativeFieldType, the same
        /// enum that Attribute_GetType returns and ConvertAttributeToObject switches on.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern NativeFieldType FeatureLayer_GetFieldType(IntPtr featureLayerHandle, int index);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_GetIsFieldEditable(IntPtr featureLayerHandle, int index);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_GetIsFieldNullable(IntPtr featureLayerHandle, int index);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetFieldName")]
        static extern IntPtr FeatureLayer_GetFieldNameIntPtr(IntPtr featureLayerHandle, int index);
        internal static string FeatureLayer_GetFieldName(IntPtr featureLayerHandle, int index)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetFieldNameIntPtr(featureLayerHandle, index));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetFieldAliasName")]
        static extern IntPtr FeatureLayer_GetFieldAliasNameIntPtr(IntPtr featureLayerHandle, int index);
        internal static string FeatureLayer_GetFieldAliasName(IntPtr featureLayerHandle, int index)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetFieldAliasNameIntPtr(featureLayerHandle, index));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetFieldMaxLength(IntPtr featureLayerHandle, int index);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetFieldDefaultValue")]
        static extern IntPtr FeatureLayer_GetFieldDefaultValueIntPtr(IntPtr featureLayerHandle, int index, int subtypeCode);
        /// <summary>
        /// Reads the default value of a field for a subtype and returns it as a boxed .NET value,
        /// or DBNull.Value when there is none. It passes IntPtr.Zero as the feature to the
        /// converter, so Blob and Raster defaults always come back as DBNull.Value, because there
        /// is no layer to read their data from.
        /// </summary>
        internal static object FeatureLayer_GetFieldDefaultValue(IntPtr featureLayerHandle, int index, int subtypeCode)
        {
            // The using block disposes the AttributeHandle wrapper on every return path, after
            // conversion has finished with it.
            using (AttributeHandle attributeHandle = (AttributeHandle)FeatureLayer_GetFieldDefaultValueIntPtr(featureLayerHandle, index, subtypeCode))
            {
                // An invalid handle short-circuits to DBNull.Value, so the converter never
                // receives it.
                if (attributeHandle.IsInvalid)
                    return DBNull.Value;
                return ConvertAttributeToObject(attributeHandle, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Both this index and the subtype field index below are plain ints read from the layer.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetGidFieldIndex(IntPtr featureLayerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetSubtypeFieldIndex(IntPtr featureLayerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr FeatureLayer_GetSubtypes(IntPtr featureLayerHandle);

        /// <summary>
        /// The domain depends on both the field index and the subtype code, so one field can report
        /// a different domain for each subtype.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr FeatureLayer_GetDomain(IntPtr featureLayerHandle, int fieldIndex, int subtypeCode);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetLabelGroupCount(IntPtr featureLayerHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetLabelPriority(IntPtr featureLayerHandle, int group);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetLabelName")]
        static extern IntPtr FeatureLayer_GetLabelNameIntPtr(IntPtr featureLayerHandle, int group);
        internal static string FeatureLayer_GetLabelName(IntPtr featureLayerHandle, int group)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetLabelNameIntPtr(featureLayerHandle, group));
        }

        /// <summary>
        /// Four handles go in, the feature layer, the canvas map, the label engine and the map,
        /// followed by the label group, the extent and an optional where clause sent as a UTF-16
        /// string.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_DrawLabels(IntPtr featureLayerHandle,
                                                            IntPtr canvasMapHandle,
                                                            IntPtr labelEngineHandle,
                                                            IntPtr mapHandle,
                                                            int group,
                                                            Envelope extent,
                                                            [MarshalAs(UnmanagedType.LPWStr)] string whereClause);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_MarkAsCached(IntPtr featureLayerHandle, Envelope extent);

        /// <summary>
        /// The byte array is pinned whole and startIndex goes as a separate integer, so the native
        /// side receives a pointer to element 0 plus an index, not a pointer to the start position.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_AddFeatures(IntPtr featureLayerHandle, [In, Out]Envelope extent, byte[] data, int startIndex);

        /// <summary>
        /// The where clause is sent as UTF-16, and intersectingFeatures goes as a one-byte flag;
        /// the int return is the result of the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        internal static extern int FeatureLayer_RemoveOriginalFeatures(IntPtr featureLayerHandle, Envelope extent, 
            [MarshalAs(UnmanagedType.LPWStr)]string whereClause, [MarshalAs(UnmanagedType.U1)] bool intersectingFeatures);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_StoreBlob")]
        static extern UInt32 FeatureLayer_StoreBlobData(IntPtr featureLayerHandle, byte[] data, int size);
        /// <summary>
        /// Widens the native unsigned 32-bit result to long, so the value is never negative; for
        /// example 4294967295 stays 4294967295 rather than becoming -1 as a wrapped int would.
        /// </summary>
        internal static long FeatureLayer_StoreBlob(IntPtr featureLayerHandle, byte[] data, int size)
        {
            return FeatureLayer_StoreBlobData(featureLayerHandle, data, size);
        }

        /// <summary>
        /// Both data-block calls pass the block as a pointer to its first element with no length,
        /// and return a TransactionErrors value marshaled from the native integer.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern TransactionErrors FeatureLayer_AddNewFeatureFromDataBlock(IntPtr featureLayerHandle, byte[] data);
        
        [DllImport(c_mobileCoreDllName)]
        internal static extern TransactionErrors FeatureLayer_ModifyFeatureFromDataBlock(IntPtr featureLayerHandle, byte[] data);

        [DllImport(c_mobileCoreDllName)]
        internal static extern TransactionErrors FeatureLayer_AddNewFeature(IntPtr featureLayerHandle, IntPtr featureHandle);

        /// <summary>
        /// This overload binds to the native FeatureLayer_ModifyFeature export and passes a feature
        /// handle instead of a data block.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_ModifyFeature")]
        internal static extern TransactionErrors FeatureLayer_ModifyFeatureFromDataBlock(IntPtr featureLayerHandle, IntPtr featureHandle);
        
        /// <summary>
        /// The feature is identified by its integer ID; the outcome comes back as a
        /// TransactionErrors value.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern TransactionErrors FeatureLayer_DeleteFeature(IntPtr featureLayerHandle, int fid);

        /// <summary>
        /// cFid gives the number of IDs in fids, and the envelope is marked [In, Out] so the values
        /// the native side writes into it come back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_RemoveFeatures(IntPtr featureLayerHandle, int cFid, int[] fids, [In, Out] Envelope envelope);

        /// <summary>
        /// The old and new ID arrays are read in parallel, each with cFid entries.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_CommitFeatures(IntPtr featureLayerHandle, int cFid, int[] oldFids, int[] newFids);
        
        /// <summary>
        /// The data block is passed as a pointer to its first element with no length.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_CancelFeatureUpdates(IntPtr featureLayerHandle, byte[] data);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_CancelAllUpdates(IntPtr featureLayerHandle);
        
        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetNewFeatureID(IntPtr featureLayerHandle);       
       
        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetRenderer")]
        static extern IntPtr FeatureLayer_GetRendererIntPtr(IntPtr featureLayerHandle);
        /// <summary>
        /// Wraps the returned pointer through RendererHandle's explicit conversion, so callers get
        /// a typed handle.
        /// </summary>
        internal static RendererHandle FeatureLayer_GetRenderer(IntPtr featureLayerHandle)
        {
            return (RendererHandle)FeatureLayer_GetRendererIntPtr(featureLayerHandle);
        }
        
        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetSymbolCount(IntPtr featureLayerHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetSymbolLabel")]
        static extern IntPtr FeatureLayer_GetSymbolLabelIntPtr(IntPtr featureLayerHandle, int index);
        internal static string FeatureLayer_GetSymbolLabel(IntPtr featureLayerHandle, int index)
        {
            return Marshal.PtrToStringUni(FeatureLayer_GetSymbolLabelIntPtr(featureLayerHandle, index));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureLayer_QueryRecommendedSwatchSize(IntPtr featureLayerHandle, [In, Out] ref Size size);

        /// <summary>
        /// Background color and size go in; the result is a raw IntPtr handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr FeatureLayer_GetSwatch(IntPtr featureLayerHandle, int index, CoreColor bkColor, ref Size size);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetCurrentFeature")]
        static extern IntPtr FeatureLayer_GetCurrentFeatureIntPtr(IntPtr featureLayerHandle, int fid);
        /// <summary>
        /// The current, mutable and original feature getters differ only in the export they bind;
        /// each wraps its pointer in a FeatureHandle.
        /// </summary>
        internal static FeatureHandle FeatureLayer_GetCurrentFeature(IntPtr featureLayerHandle, int fid)
        {
            return (FeatureHandle)FeatureLayer_GetCurrentFeatureIntPtr(featureLayerHandle, fid);
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetMutableFeature")]
        static extern IntPtr FeatureLayer_GetMutableFeatureIntPtr(IntPtr featureLayerHandle, int fid);
        internal static FeatureHandle FeatureLayer_GetMutableFeature(IntPtr featureLayerHandle, int fid)
        {
            return (FeatureHandle)FeatureLayer_GetMutableFeatureIntPtr(featureLayerHandle, fid);
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureLayer_GetOriginalFeature")]
        static extern IntPtr FeatureLayer_GetOriginalFeatureIntPtr(IntPtr featureLayerHandle, int fid);
        internal static FeatureHandle FeatureLayer_GetOriginalFeature(IntPtr featureLayerHandle, int fid)
        {
            return (FeatureHandle)FeatureLayer_GetOriginalFeatureIntPtr(featureLayerHandle, fid);
        }

        /// <summary>
        /// EditState travels as its underlying integer, and the same enum is what
        /// FeatureLayer_GetFeatureEditState returns.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int FeatureLayer_GetFeatureCount(IntPtr featureLayerHandle, EditState editState);

        [DllImport(c_mobileCoreDllName)]
        internal static extern EditState FeatureLayer_GetFeatureEditState(IntPtr featureLayerHandle, int fid);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureLayer_HasEdits(IntPtr featureLayerHandle);
        
        /// <summary>
        /// statusFilter is a plain int here rather than an EditState; the returned handle is the
        /// first argument of the FeatureCursor_ functions and goes back to FeatureCursor_Delete.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr FeatureLayer_CreateFeatureCursor(IntPtr featureLayerHandle, int statusFilter);

        #endregion

        #region RendererHandle

        /// <summary>
        /// The native return value is marshaled as the underlying integer of RendererType, which
        /// tells a caller whether the UniqueValueRenderer_ or ClassBreaksRenderer_ functions apply
        /// to the handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern RendererType Renderer_GetType(IntPtr rendererHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Renderer_GetSymbolCount(IntPtr rendererHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Renderer_GetSymbolLabel")]
        static extern IntPtr Renderer_GetSymbolLabelIntPtr(IntPtr rendererHandle, int index);
        internal static string Renderer_GetSymbolLabel(IntPtr rendererHandle, int index)
        {
            return Marshal.PtrToStringUni(Renderer_GetSymbolLabelIntPtr(rendererHandle, index));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Renderer_Release(IntPtr rendererHandle);

        /// <summary>
        /// The iterator handle returned here is used by the SymbolMapIterator_ functions and given
        /// back through SymbolMapIterator_Delete.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr UniqueValueRenderer_CreateSymbolMapIterator(IntPtr rendererHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int UniqueValueRenderer_GetFieldCount(IntPtr rendererHandle);

        /// <summary>
        /// The index array has no length sent with it and must be sized from
        /// UniqueValueRenderer_GetFieldCount before the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void UniqueValueRenderer_QueryFields(IntPtr rendererHandle, [In, Out] int[] fieldIndexes);

        [DllImport(c_mobileCoreDllName, EntryPoint = "UniqueValueRenderer_GetFieldDelimiter")]
        static extern IntPtr UniqueValueRenderer_GetFieldDelimiterIntPtr(IntPtr rendererHandle);
        internal static string UniqueValueRenderer_GetFieldDelimiter(IntPtr rendererHandle)
        {
            return Marshal.PtrToStringUni(UniqueValueRenderer_GetFieldDelimiterIntPtr(rendererHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern int ClassBreaksRenderer_GetBreakCount(IntPtr rendererHandle);

        /// <summary>
        /// As with the field indexes, the breaks array must hold ClassBreaksRenderer_GetBreakCount
        /// doubles before the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void ClassBreaksRenderer_QueryBreaks(IntPtr rendererHandle, [In, Out] double[] breaks);

        /// <summary>
        /// The name begins with Get, but the value comes back through the ref parameter and the
        /// function returns void.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void ClassBreaksRenderer_GetMinBreak(IntPtr rendererHandle, [In, Out] ref double minBreak);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int ClassBreaksRenderer_GetFieldIndex(IntPtr rendererHandle);
        
        #endregion

        #region SymbolMapIterator

        [DllImport(c_mobileCoreDllName)]
        internal static extern void SymbolMapIterator_Reset(IntPtr iteratorHandle);
        
        [DllImport(c_mobileCoreDllName, EntryPoint = "SymbolMapIterator_GetNext")]
        static extern IntPtr SymbolMapIterator_GetSymbolLabelIntPtr(IntPtr iteratorHandle, [In, Out] ref int index);
        /// <summary>
        /// The index is passed through by reference, so the native side can update the caller's
        /// variable along with returning the label; a zero pointer becomes null.
        /// </summary>
        internal static string SymbolMapIterator_GetNext(IntPtr iteratorHandle, [In, Out] ref int index)
        {
            return Marshal.PtrToStringUni(SymbolMapIterator_GetSymbolLabelIntPtr(iteratorHandle, ref index));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void SymbolMapIterator_Delete(IntPtr iteratorHandle);

        #endregion
        
        #region Geometry

        /// <summary>
        /// Part and point counts let callers size the arrays for Geometry_QueryParts and
        /// Geometry_QueryPoints, which take arrays with no length.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Geometry_GetPartCount(IntPtr geometryHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Geometry_GetParts(IntPtr geometryHandle);
        
        /// <summary>
        /// The parts array is filled in place and must already hold Geometry_GetPartCount entries.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Geometry_QueryParts(IntPtr geometryHandle, [In, Out] int[] parts);
        
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Geometry_GetPointCount(IntPtr geometryHandle);

        /// <summary>
        /// The map cache handle is passed along with the geometry, and the coordinates array is
        /// filled in place, so it must be allocated before the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Geometry_QueryPoints(IntPtr geometryHandle, IntPtr mapCacheHandle, [In, Out] double[] coordinates);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Geometry_Release(IntPtr geometryHandle);

        #endregion

        #region FeatureHandles

        /// <summary>
        /// The where clause goes in as UTF-16 and ignoreCase as a single byte; the one-byte bool
        /// return is the result.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureCursor_SetAttributeFilter(IntPtr featureCursorHandle, [MarshalAs(UnmanagedType.LPWStr)] string whereClause,
            [MarshalAs(UnmanagedType.U1)] bool ignoreCase);

        /// <summary>
        /// The extent passes by value for filtering; the return is a one-byte bool.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureCursor_SetSpatialFilter(IntPtr featureCursorHandle, Envelope extent);

        /// <summary>
        /// The ID array is passed as a pointer with count entries.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureCursor_SetFeatureIDList(IntPtr featureCursorHandle, int[] list, int count);

        /// <summary>
        /// MoveNext returns a one-byte bool; FeatureCursor_GetCurrentFeature below reads the
        /// feature at the cursor's position.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool FeatureCursor_MoveNext(IntPtr featureCursorHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureCursor_Reset(IntPtr featureCursorHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "FeatureCursor_GetCurrentFeature")]
        static extern IntPtr FeatureCursor_GetCurrentFeatureIntPtr(IntPtr featureCursorHandle);
        /// <summary>
        /// Wraps the cursor's current feature pointer as a FeatureHandle.
        /// </summary>
        internal static FeatureHandle FeatureCursor_GetCurrentFeature(IntPtr featureCursorHandle)
        {
            return (FeatureHandle)FeatureCursor_GetCurrentFeatureIntPtr(featureCursorHandle);
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void FeatureCursor_Delete(IntPtr featureCursorHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "MutableFeature_Create")]
        static extern IntPtr MutableFeature_CreateIntPtr(IntPtr featureLayerHandle, int fid);
        /// <summary>
        /// Forwards the handle and ID to the native create call unchanged and wraps the result as a
        /// FeatureHandle.
        /// </summary>
        internal static FeatureHandle MutableFeature_Create(IntPtr featureCursorHandle, int fid)
        {
            return (FeatureHandle)MutableFeature_CreateIntPtr(featureCursorHandle, fid);
        }

        /// <summary>
        /// Geometry and attribute setters take raw handles, so the caller owns and releases the
        /// wrappers around them.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void MutableFeature_SetGeometry(IntPtr memoryFeatureHandle, IntPtr geometryHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MutableFeature_SetAttribute(IntPtr memoryFeatureHandle, IntPtr attributeHandle, int index);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Feature_GetID(IntPtr featureHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Feature_GetLayer(IntPtr featureHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Feature_IsEmpty(IntPtr featureHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Feature_IsGeometryReadOnly(IntPtr featureHandle);

        /// <summary>
        /// The extent argument is [In, Out] so the values the native side writes reach the caller's
        /// envelope.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Feature_QueryExtent(IntPtr featureHandle, [In, Out] Envelope extent);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Feature_GetGeometry")]
        static extern IntPtr Feature_GetGeometryIntPtr(IntPtr featureHandle);
        /// <summary>
        /// Wraps the raw pointer through GeometryHandle's explicit conversion.
        /// </summary>
        internal static GeometryHandle Feature_GetGeometry(IntPtr featureHandle)
        {
            return (GeometryHandle)Feature_GetGeometryIntPtr(featureHandle);
        }

        /// <summary>
        /// Kept private because Feature_GetValue is the entry point that wraps and converts the
        /// attribute handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        static extern IntPtr Feature_GetAttribute(IntPtr featureHandle, int index);
        /// <summary>
        /// Reads one attribute of a feature by index and returns a boxed .NET value or
        /// DBNull.Value. Unlike the default-value and domain wrappers, it passes the real feature
        /// handle, so Blob and Raster fields can be resolved to their byte data.
        /// </summary>
        internal static object Feature_GetValue(IntPtr featureHandle, int index)
        {
            // The wrapper is disposed when the block exits, after conversion has finished.
            using (AttributeHandle attributeHandle = (AttributeHandle)Feature_GetAttribute(featureHandle, index))
            {
                // An invalid attribute handle yields DBNull.Value without any type query.
                if (attributeHandle.IsInvalid)
                    return DBNull.Value;
                return ConvertAttributeToObject(attributeHandle, featureHandle);
            }
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Feature_Release(IntPtr featureHandle);
        
        #endregion

        #region AttributeHandle

        /// <summary>
        /// These three accessors are private helpers for ConvertAttributeToObject; the string, Guid
        /// and GlobalID cases read Attribute_GetData as a pointer to UTF-16 text.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        static extern NativeFieldType Attribute_GetType(IntPtr attributeHandle);

        [DllImport(c_mobileCoreDllName)]
        static extern int Attribute_GetSize(IntPtr attributeHandle);

        [DllImport(c_mobileCoreDllName)]
        static extern IntPtr Attribute_GetData(IntPtr attributeHandle);

        /// <summary>
        /// Five managed overloads bind to one Attribute_QueryData export and differ only in the ref
        /// type, which sets how many bytes the native side writes into: 2 for short, 4 for int,
        /// uint and float, 8 for double. Callers must pick the overload that matches
        /// Attribute_GetType, as ConvertAttributeToObject does.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "Attribute_QueryData")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool Attribute_QueryInt16(IntPtr attributeHandle, [In, Out] ref short value);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Attribute_QueryData")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool Attribute_QueryInt32(IntPtr attributeHandle, [In, Out] ref Int32 value);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Attribute_QueryData")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool Attribute_QueryFilePtrUInt32(IntPtr attributeHandle, [In, Out] ref uint value);
        /// <summary>
        /// Reads the 32-bit file position as uint and widens it to long; on failure it returns
        /// false and leaves value unchanged.
        /// </summary>
        static bool Attribute_QueryFilePtr(IntPtr attributeHandle, [In, Out] ref long value)
        {
            // Starts at zero so the variable is initialized before it is passed by reference.
            uint filePtr = 0;
            if (!Attribute_QueryFilePtrUInt32(attributeHandle, ref filePtr))
                return false;
            // The implicit widening from uint to long keeps large positions positive, so they can
            // be passed to Layer_GetData without sign change.
            value = filePtr;
            return true;
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "Attribute_QueryData")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool Attribute_QueryFloat(IntPtr attributeHandle, [In, Out] ref Single value);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Attribute_QueryData")]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool Attribute_QueryDouble(IntPtr attributeHandle, [In, Out] ref Double value);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Attribute_Release(IntPtr attributeHandle);

        /// <summary>
        /// Turns an attribute handle into a boxed .NET value chosen by its native type: Int16
        /// becomes short, Int32 and Oid become int, Single becomes float, Double becomes double,
        /// Date becomes DateTime, String becomes string, Guid becomes Guid, GlobalID becomes
        /// GlobalId, and Blob or Raster becomes byte[]. Each failed query breaks out of the switch,
        /// and any type without a case falls through to DBNull.Value.
        /// </summary>
        static object ConvertAttributeToObject(AttributeHandle attributeHandle, IntPtr featureHandle)
        {
            // The handle is cast back to IntPtr for each native call; the attribute type is read
            // once and chooses the branch.
            switch (Attribute_GetType((IntPtr)attributeHandle))
            {
                // If the query fails, the break skips the return and the method falls through to
                // DBNull.Value.
                case NativeFieldType.Int16:
                    {
                        short v = 0;
                        if (Attribute_QueryInt16((IntPtr)attributeHandle, ref v))
                            return v;
                    }
                    break;
                case NativeFieldType.Int32:
                // Oid shares the Int32 branch, so object IDs come back as boxed int.
                case NativeFieldType.Oid:
                    {
                        Int32 v = 0;
                        if (Attribute_QueryInt32((IntPtr)attributeHandle, ref v))
                            return v;
                    }
                    break;
                // Blob and Raster values are not held in the attribute itself; the attribute
                // supplies a file position, and the bytes are read from the owning layer.
                case NativeFieldType.Blob:
                case NativeFieldType.Raster:
                    //if it is blob/raster field, query table for the field value data
                    if (featureHandle != IntPtr.Zero)
                    {
                        // Needs the owning layer, so this path works only when a real feature
                        // handle was supplied; callers that pass IntPtr.Zero reach DBNull.Value.
                        IntPtr layerHandle = Feature_GetLayer(featureHandle);
                        if (layerHandle != IntPtr.Zero)
                        {
                            long offset = 0;
                            // The position from the attribute is the offset that Layer_GetData
                            // reads from, with its four-byte header skipped.
                            if (Attribute_QueryFilePtr((IntPtr)attributeHandle, ref offset))
                            {
                                // A null result from a short or empty read leads to DBNull.Value
                                // rather than an empty array.
                                byte[] data = Layer_GetData(layerHandle, offset);
                                if (data != null)
                                    return data;
                            }
                        }
                    }
                    break;
                // Single values are read as 4-byte floats and boxed as float.
                case NativeFieldType.Single:
                    {
                        Single v = 0;
                        if (Attribute_QueryFloat((IntPtr)attributeHandle, ref v))
                            return v;
                    }
                    break;
                case NativeFieldType.Double:
                    {
                        Double v = 0;
                        if (Attribute_QueryDouble((IntPtr)attributeHandle, ref v))
                            return v;
                    }
                    break;
                // Dates are read as doubles in OLE Automation form and converted with
                // DateTime.FromOADate; for example 2.25 becomes two days and six hours after the
                // OLE Automation base date. A value outside the range that FromOADate accepts
                // throws ArgumentException instead of returning DBNull.Value.
                case NativeFieldType.Date:
                    {
                        Double v = 0;
                        if (Attribute_QueryDouble((IntPtr)attributeHandle, ref v))
                            return DateTime.FromOADate(v);
                    }
                    break;
                // The data pointer is read as null-terminated UTF-16 and copied; a zero pointer
                // leads to DBNull.Value.
                case NativeFieldType.String:
                    {
                        IntPtr dataIntPtr = Attribute_GetData((IntPtr)attributeHandle);
                        if (dataIntPtr != IntPtr.Zero)
                            return Marshal.PtrToStringUni(dataIntPtr);
                    }
                    break;
                // The text is parsed with the Guid string constructor, so a malformed string
                // throws FormatException after the using block in the caller disposes the handle.
                case NativeFieldType.Guid:
                    {
                        IntPtr dataIntPtr = Attribute_GetData((IntPtr)attributeHandle);
                        if (dataIntPtr != IntPtr.Zero)
                            return new Guid(Marshal.PtrToStringUni(dataIntPtr));
                    }
                    break;
                // The text is handed to the GlobalId constructor rather than parsed here.
                case NativeFieldType.GlobalID:
                    {
                        IntPtr dataIntPtr = Attribute_GetData((IntPtr)attributeHandle);
                        if (dataIntPtr != IntPtr.Zero)
                            return new GlobalId(Marshal.PtrToStringUni(dataIntPtr));
                    }
                    break;
            }
            // The shared fallback for failed queries and for any field type that has no case
            // above.
            return DBNull.Value;
        }

        #endregion

        #region RasterLayerHandle

        /// <summary>
        /// The native size is written through the caller's Size variable passed by reference.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void RasterLayer_QueryNativeSize(IntPtr rasterLayerHandle, ref Size size);

        /// <summary>
        /// The extent and size describe the tiling request; the returned tile info handle is used
        /// by the RasterTileInfo_ functions and given back through RasterTileInfo_Delete.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RasterLayer_CreateRasterTileInfo(IntPtr rasterLayerHandle, Envelope extent, ref Size size);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RasterLayer_CreateFullsizeUpdateInfo(IntPtr rasterLayerHandle, int level);

        /// <summary>
        /// The tile is identified by a Point passed by reference alongside the tile info handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RasterLayer_IsTileCached(IntPtr rasterLayerHandle, IntPtr rasterTileInfo, ref Point point);

        /// <summary>
        /// Like FeatureLayer_AddFeatures, the array is pinned whole and startIndex and size travel
        /// separately, so startIndex plus size must stay within the array; refreshData goes as one
        /// byte.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RasterLayer_AddRasterTile(IntPtr rasterLayerHandle, IntPtr rasterTileInfo, 
            byte[] data, int startIndex, int size, ref Point point, [MarshalAs(UnmanagedType.U1)]bool refreshData);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RasterLayer_RemoveRasterTiles(IntPtr rasterLayerHandle, IntPtr rasterTileInfo);

        /// <summary>
        /// Takes no handle, so the result is the same for every layer.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_GetTilePixelSize();

        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_GetLevel(IntPtr rasterTileInfoHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_GetTileXCount(IntPtr rasterTileInfoHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_GetTileYCount(IntPtr rasterTileInfoHandle);

        /// <summary>
        /// Both translate functions map one integer coordinate through the tile info and return the
        /// result.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_TranslateXCoordinate(IntPtr rasterTileInfoHandle, int x);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int RasterTileInfo_TranslateYCoordinate(IntPtr rasterTileInfoHandle, int y);

        /// <summary>
        /// The envelope and size are written back, and the tile point goes in by reference; the
        /// one-byte bool return is the result.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RasterTileInfo_QueryTileExtent(IntPtr rasterTileInfoHandle, [In, Out]Envelope envelope, [In, Out]ref Size size, ref Point point);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void RasterTileInfo_Delete(IntPtr rasterTileInfoHandle);

        #endregion

        #region MapLayerHandle

        /// <summary>
        /// Combines a layer handle and a map handle into a map layer handle, which MapLayer_Release
        /// takes back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr MapLayer_Create(IntPtr layerHandle, IntPtr mapHandle);

        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        internal static extern void MapLayer_SetDisplayExpression(IntPtr mapLayerHandle, [MarshalAs(UnmanagedType.LPWStr)] string expression);

        /// <summary>
        /// The extent and level go in; the one-byte bool return is the result of the call.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool MapLayer_MarkForRedraw(IntPtr mapLayerHandle, Envelope extent, int level);
       
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool MapLayer_WillRender(IntPtr mapLayerHandle);

        /// <summary>
        /// Takes only the map layer handle, so everything the call uses comes from state set on the
        /// handle beforehand.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_Draw(IntPtr mapLayerHandle);

        /// <summary>
        /// Transparency is a 16-bit value, the same width as Layer_GetTransparency.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_SetTransparency(IntPtr mapLayerHandle, short transparency);

        [DllImport(c_mobileCoreDllName)]
        internal static extern short MapLayer_GetTransparency(IntPtr mapLayerHandle);

        /// <summary>
        /// The min and max scale setters take a ref double, and their Query twins write the value
        /// back into the caller's variable.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_SetMinScale(IntPtr mapLayerHandle, ref double minScale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_QueryMinScale(IntPtr mapLayerHandle, [In, Out] ref double minScale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_SetMaxScale(IntPtr mapLayerHandle, ref double maxScale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_QueryMaxScale(IntPtr mapLayerHandle, [In, Out] ref double maxScale);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_SetDisplayExtent(IntPtr mapLayerHandle, Envelope extent);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_QueryDisplayExtent(IntPtr mapLayerHandle, [In, Out] Envelope extent);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void MapLayer_Release(IntPtr mapLayerHandle);

        #endregion

        #region FeatureMapLayer

        /// <summary>
        /// Both counts are declared with a U4 return and read into Int32.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern Int32 FeatureMapLayer_GetFeatureCount(IntPtr mapLayerHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U4)]
        internal static extern Int32 FeatureMapLayer_GetDrawingCount(IntPtr mapLayerHandle);

        #endregion

        #region RasterMapLayer

        /// <summary>
        /// Takes a map raster layer handle and a tile info handle; the one-byte bool return is the
        /// result.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RasterMapLayer_ClearTiles(IntPtr mapRasterLayerHandle, IntPtr rasterTileInfoHandle);

        #endregion

        #region DomainHandle

        /// <summary>
        /// DomainType tells a caller whether the CodedDomain_ or RangeDomain_ functions apply to
        /// the handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern DomainType Domain_GetType(IntPtr domainHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "Domain_GetName")]
        static extern IntPtr Domain_GetNameIntPtr(IntPtr domainHandle);
        internal static string Domain_GetName(IntPtr domainHandle)
        {
            return Marshal.PtrToStringUni(Domain_GetNameIntPtr(domainHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern int CodedDomain_GetCount(IntPtr domainHandle);

        [DllImport(c_mobileCoreDllName, EntryPoint = "CodedDomain_GetCode")]
        static extern IntPtr CodedDomain_GetCodeIntPtr(IntPtr domainHandle, int index);
        /// <summary>
        /// Reads the code at an index through the shared converter with no feature, so Blob and
        /// Raster codes come back as DBNull.Value; the code and the label at one index form a pair.
        /// </summary>
        internal static object CodedDomain_GetCode(IntPtr domainHandle, int index)
        {
            using (AttributeHandle attributeHandle = (AttributeHandle)CodedDomain_GetCodeIntPtr(domainHandle, index))
            {
                if (attributeHandle.IsInvalid)
                    return DBNull.Value;
                return ConvertAttributeToObject(attributeHandle, IntPtr.Zero);
            }
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "CodedDomain_GetLabel")]
        static extern IntPtr CodedDomain_GetLabelIntPtr(IntPtr domainHandle, int index);
        /// <summary>
        /// The label uses the same index as CodedDomain_GetCode.
        /// </summary>
        internal static string CodedDomain_GetLabel(IntPtr domainHandle, int index)
        {
            return Marshal.PtrToStringUni(CodedDomain_GetLabelIntPtr(domainHandle, index));
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "RangeDomain_GetMinValue")]
        static extern IntPtr RangeDomain_GetMinValueIntPtr(IntPtr domainHandle);
        /// <summary>
        /// Range bounds use the same attribute conversion as field values, so a Date range comes
        /// back as DateTime and an unreadable bound as DBNull.Value.
        /// </summary>
        internal static object RangeDomain_GetMinValue(IntPtr domainHandle)
        {
            using (AttributeHandle attributeHandle = (AttributeHandle)RangeDomain_GetMinValueIntPtr(domainHandle))
            {
                if (attributeHandle.IsInvalid)
                    return DBNull.Value;
                return ConvertAttributeToObject(attributeHandle, IntPtr.Zero);
            }
        }

        [DllImport(c_mobileCoreDllName, EntryPoint = "RangeDomain_GetMaxValue")]
        static extern IntPtr RangeDomain_GetMaxValueIntPtr(IntPtr domainHandle);
        /// <summary>
        /// Same path as the minimum, reading the upper bound.
        /// </summary>
        internal static object RangeDomain_GetMaxValue(IntPtr domainHandle)
        {
            using (AttributeHandle attributeHandle = (AttributeHandle)RangeDomain_GetMaxValueIntPtr(domainHandle))
            {
                if (attributeHandle.IsInvalid)
                    return DBNull.Value;
                return ConvertAttributeToObject(attributeHandle, IntPtr.Zero);
            }
        }

        #endregion

        #region SegmentorHandle

        /// <summary>
        /// The segment array for the query below must already hold Segmentor_GetSegmentCount ints,
        /// since no length is passed.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Segmentor_GetSegmentCount(IntPtr segmentorHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Segmentor_QuerySegments(IntPtr segmentorHandle, [In, Out] Int32[] segments);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Segmentor_Release(IntPtr segmentorHandle);

        /// <summary>
        /// The segments are passed as a pointer plus count.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr DashedSegmentor_Create(Int32[] segments, int count);

        /// <summary>
        /// The hash angle goes in by reference, together with a length and the segment array.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr HashedSegmentor_Create(ref double angle, int length, Int32[] segments, int count);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void HashedSegmentor_QueryHashAngle(IntPtr hasedSegmentorHandle, [In, Out] ref double angle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int HashedSegmentor_GetHashLength(IntPtr segmentorHandle);

        #endregion

        #region PenHandle

        /// <summary>
        /// The color is sent as an in-only CoreColor copy, and the segmentor handle is passed
        /// through.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Pen_Create(CoreColor color, int width, IntPtr segmentorHandle);

        /// <summary>
        /// The color is filled through [In, Out] while the function also returns an IntPtr;
        /// Brush_QueryColor below has the same shape.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Pen_QueryColor(IntPtr penHandle, [In, Out] CoreColor color);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Pen_GetWidth(IntPtr penHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Pen_GetSegmentor(IntPtr penHandle);

        /// <summary>
        /// The GDI handle getters on pens, brushes, fonts, images and canvases return raw IntPtr
        /// values.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Pen_GetGDIHandle(IntPtr penHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Pen_Release(IntPtr penHandle);

        #endregion

        #region BrushHandle

        /// <summary>
        /// The color goes in as an in-only CoreColor copy; the returned handle is taken back by
        /// Brush_Release.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Brush_Create(CoreColor color);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Brush_QueryColor(IntPtr brushHandle, [In, Out] CoreColor color);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Brush_GetGDIHandle(IntPtr brushHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Brush_Release(IntPtr brushHandle);

        #endregion

        #region FontHandle

        /// <summary>
        /// The face name goes in as UTF-16, and the four style flags go as one-byte In-only values;
        /// the angle is passed by reference.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        internal static extern IntPtr Font_Create([MarshalAs(UnmanagedType.LPWStr)] string face, int height, [MarshalAs(UnmanagedType.U1), In]bool bold,
            [MarshalAs(UnmanagedType.U1), In]bool italic, [MarshalAs(UnmanagedType.U1), In]bool underline, [MarshalAs(UnmanagedType.U1), In]bool strikeout, ref double angle);

        /// <summary>
        /// The face name is copied into a new managed string and the native buffer is left alone.
        /// </summary>
        [DllImport(c_mobileCoreDllName, EntryPoint = "Font_GetFace")]
        static extern IntPtr Font_GetFaceIntPtr(IntPtr fontHandle);
        internal static string Font_GetFace(IntPtr fontHandle)
        {
            return Marshal.PtrToStringUni(Font_GetFaceIntPtr(fontHandle));
        }

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Font_GetHeight(IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Font_GetBold(IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Font_GetItalic(IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Font_GetUnderline(IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Font_GetStrikeout(IntPtr fontHandle);

        /// <summary>
        /// The angle is written back through the caller's variable.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Font_QueryAngle(IntPtr fontHandle, [In, Out] ref double angle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Font_GetGDIHandle(IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Font_Release(IntPtr fontHandle);

        #endregion
  
        #region ImageHandle

        /// <summary>
        /// AddRef and Release are the two lifetime calls the binding exposes for image handles.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Image_AddRef(IntPtr imageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Image_GetWidth(IntPtr imageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Image_GetHeight(IntPtr imageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Image_GetPixelSize(IntPtr imageHandle);

        /// <summary>
        /// Span is read separately from width and pixel size.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern int Image_GetSpan(IntPtr imageHandle);

        /// <summary>
        /// Returns a raw pointer to the image data.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Image_GetBits(IntPtr imageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Image_GetGDIHandle(IntPtr imageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Image_Release(IntPtr imageHandle);

        #endregion
        
        #region GrayImage

        /// <summary>
        /// Size goes in by reference; the create, clone, scale and rotate functions each return a
        /// new gray image handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr GrayImage_Create(ref Size size);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr GrayImage_Clone(IntPtr grayImageHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GrayImage_ScaleTo(IntPtr grayImageHandle, IntPtr dstGrayImageHandle, CoreEnvelope srcRect, CoreEnvelope dstRect);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr GrayImage_Scale(IntPtr grayImageHandle, CoreEnvelope srcRect, ref Size dstSize);

        /// <summary>
        /// The angle goes in by reference and bkValue is an int, whereas the RGB version takes a
        /// CoreColor.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr GrayImage_Rotate(IntPtr grayImageHandle, ref double angle, int bkValue);
            
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GrayImage_FillValue(IntPtr grayImageHandle, int value, CoreEnvelope rect);

        /// <summary>
        /// The source rectangle and destination offset locate the copy.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GrayImage_OpaqueOverlay(IntPtr grayImageHandle, IntPtr srcGrayImageHandle, CoreEnvelope srcRect, ref Point dstOffset);

        #endregion

        #region RGBImage

        /// <summary>
        /// Create takes a size by reference; CreateFromHBitmap takes a bitmap handle instead.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RGBImage_Create(ref Size size);

        /// <summary>
        /// The bitmap handle is passed through unchanged.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RGBImage_CreateFromHBitmap(IntPtr bitmapHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RGBImage_Clone(IntPtr rgbImageHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_ScaleTo(IntPtr rgbImageHandle, IntPtr dstRGBImageHandle, CoreEnvelope srcRect, CoreEnvelope dstRect);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RGBImage_Scale(IntPtr rgbImageHandle, CoreEnvelope srcRect, ref Size dstSize);

        /// <summary>
        /// The background color goes as an in-only CoreColor copy.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr RGBImage_Rotate(IntPtr rgbImageHandle, ref double angle, CoreColor bkColor);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_FillColor(IntPtr rgbImageHandle, CoreColor color, CoreEnvelope rect);

        /// <summary>
        /// Mixes a color with a gray image source; simple goes as a one-byte flag.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_ColorOverlay(IntPtr rgbImageHandle, CoreColor keyColor, IntPtr srcGrayImageHandle, CoreEnvelope srcRect, ref Point dstOffset, 
            [MarshalAs(UnmanagedType.U1)]bool simple);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_OpaqueOverlay(IntPtr rgbImageHandle, IntPtr srcRGBImageHandle, CoreEnvelope srcRect, ref Point dstOffset);

        /// <summary>
        /// The key color travels as an in-only CoreColor copy alongside the source rectangle and
        /// offset.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_TransparentOverlay(IntPtr rgbImageHandle, IntPtr srcRGBImageHandle, CoreEnvelope srcRect, CoreColor keyColor, ref Point dstOffset);

        /// <summary>
        /// Takes both an RGB source and a gray image source.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool RGBImage_AlphaOverlay(IntPtr rgbImageHandle, IntPtr srcRGBImageHandle, IntPtr srcGrayImageHandle, CoreEnvelope srcRect, ref Point dstOffset);

        #endregion

        #region Canvas

        /// <summary>
        /// Size goes in by reference and the fill color as an in-only copy.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_Create(ref Size size, CoreColor fillColor);

        /// <summary>
        /// Builds a canvas from an existing RGB image handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_CreateFromImage(IntPtr rgbImageHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Canvas_GetWidth(IntPtr canvasHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern int Canvas_GetHeight(IntPtr canvasHandle);

        /// <summary>
        /// The origin setter and query both use Point by reference; the query marks it [In, Out]
        /// for the result.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetOrigin(IntPtr canvasHandle, ref Point origin);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_QueryOrigin(IntPtr canvasHandle, [In, Out] ref Point origin);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_GetImage(IntPtr canvasHandle);

        /// <summary>
        /// Pens, brushes and fonts are attached by raw handle, and each setter has a getter that
        /// returns a raw handle.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetPen(IntPtr canvasHandle, IntPtr penHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_GetPen(IntPtr canvasHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetBrush(IntPtr canvasHandle, IntPtr brushHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_GetBrush(IntPtr canvasHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetFont(IntPtr canvasHandle, IntPtr fontHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_GetFont(IntPtr canvasHandle);

        /// <summary>
        /// Text and edge colors follow the CoreColor rule: the setters send in-only copies, and the
        /// queries need [In, Out] to see the values written back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetTextColor(IntPtr canvasHandle, CoreColor textColor);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_QueryTextColor(IntPtr canvasHandle, [In, Out] CoreColor textColor);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_SetEdgeColor(IntPtr canvasHandle, CoreColor edgeColor);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_QueryEdgeColor(IntPtr canvasHandle, [In, Out] CoreColor edgeColor);

        /// <summary>
        /// The measured size is written back into the caller's Size variable.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_MeasureCharacter(IntPtr canvasHandle, char character, [In, Out] ref Size size);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawCharacter(IntPtr canvasHandle, char character, ref Point point);

        /// <summary>
        /// The text goes in as UTF-16 and is valid only during the call; the size comes back
        /// through the ref parameter.
        /// </summary>
        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_MeasureText(IntPtr canvasHandle, [MarshalAs(UnmanagedType.LPWStr)] string text, [In, Out] ref Size size);

        [DllImport(c_mobileCoreDllName, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawText(IntPtr canvasHandle, [MarshalAs(UnmanagedType.LPWStr)] string text, ref Point point);

        /// <summary>
        /// The rectangle and ellipse functions each take one CoreEnvelope and return a one-byte
        /// bool.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_FillRectangle(IntPtr canvasHandle, CoreEnvelope rect);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawRectangle(IntPtr canvasHandle, CoreEnvelope rect);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_FillEllipse(IntPtr canvasHandle, CoreEnvelope rect);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawEllipse(IntPtr canvasHandle, CoreEnvelope rect);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawLine(IntPtr canvasHandle, ref Point start, ref Point end);

        /// <summary>
        /// Point arrays are passed as a pointer to their first element, so count must not exceed
        /// the array length.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawPolyline(IntPtr canvasHandle, Point[] points, int count);

        /// <summary>
        /// The Vector variants take a point vector handle instead of an array and count.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawVectorPolyline(IntPtr canvasHandle, IntPtr pointVectorHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_FillPolygon(IntPtr canvasHandle, Point[] points, int count);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawPolygon(IntPtr canvasHandle, Point[] points, int count);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_FillVectorPolygon(IntPtr canvasHandle, IntPtr pointVectorHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawVectorPolygon(IntPtr canvasHandle, IntPtr pointVectorHandle);

        /// <summary>
        /// Draws a polygon built through the SuperPolygon_ functions.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_FillSuperPolygon(IntPtr canvasHandle, IntPtr superPolygonHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawSuperPolygon(IntPtr canvasHandle, IntPtr superPolygonHandle);

        /// <summary>
        /// The image drawing functions take a source rectangle and a destination offset by
        /// reference.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawColorOverlay(IntPtr canvasHandle, CoreColor color, IntPtr grayImageHandle, CoreEnvelope srcRect, ref Point dstOffset, [MarshalAs(UnmanagedType.U1)]bool simple);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawOpaqueImage(IntPtr canvasHandle, IntPtr rgbImageHandle, CoreEnvelope srcRect, ref Point dstOffset);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawKeyedImage(IntPtr canvasHandle, IntPtr rgbImageHandle, CoreEnvelope srcRect, CoreColor keyColor, ref Point dstOffset);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool Canvas_DrawAlphaImage(IntPtr canvasHandle, IntPtr rgbImageHandle, IntPtr grayImageHandle, CoreEnvelope srcRect, ref Point dstOffset);

        /// <summary>
        /// Returns the canvas GDI handle as a raw IntPtr.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr Canvas_GetGDIHandle(IntPtr canvasHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Canvas_Release(IntPtr canvasHandle);

        #endregion

        #region SuperPolygon

        /// <summary>
        /// The handle returned here collects parts through SuperPolygon_AddPart and is then drawn
        /// with Canvas_FillSuperPolygon or Canvas_DrawSuperPolygon.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr SuperPolygon_Create();

        /// <summary>
        /// Each call passes one part as a point array with a count.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool SuperPolygon_AddPart(IntPtr polygonHandle, Point[] points, int count);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void SuperPolygon_Reset(IntPtr polygonHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void SuperPolygon_Release(IntPtr polygonHandle);

        #endregion

        #region Crypto

        /// <summary>
        /// Provider and key handles go in; the returned handle is the kind that
        /// MobileServiceCache_Create takes and that Crypto_Release takes back.
        /// </summary>
        [DllImport(c_mobileCoreDllName)]
        internal static extern IntPtr MSCrypto_Create(IntPtr providerHandle, IntPtr keyHandle);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void Crypto_Release(IntPtr cryptoHandle);

        #endregion
    }
}
