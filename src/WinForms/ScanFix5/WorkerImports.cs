/*
 * Declares the managed entry points into a native image-cleanup library and loads that library
 * from a module embedded in the assembly at run time. Almost every import takes an integer id in
 * dwID and an image handle in hdib, often passed by ref so the native side can hand back a
 * different handle. It also takes an ErrorInfo object marked [In][Out] so native error details are
 * copied back, while the status comes back as the int return. Operations run either at once on an
 * image or through a queued list. Insert calls place a step with its options at an index, and
 * Execute runs the list on an image. Get and Result calls read the list and its outcomes back,
 * while the load and unload methods share workerDllLoaded and workerLoader under a lock on the
 * type.
 */
using System;
using System.Runtime.InteropServices;
using DorreVik.WinForms.Loader;

namespace DorreVik.WinForms.ScanFix5
{
    /// <summary>
    /// All members are static or const, so the class is only used through its type name and never
    /// needs an instance. The import signatures must match the native exports argument for
    /// argument, because P/Invoke binds parameters by position. A swapped ErrorInfo and Index pair
    /// shifts every value after it without any compile error.
    /// </summary>
    internal class WorkerImports
    {
        /// <summary>
        /// DllImport needs a compile-time constant, so the library name comes from a const in
        /// another class. The same string is handed to the loader as the module name and rewritten
        /// into the resource name, so changing it affects the imports, the load and the resource
        /// lookup together.
        /// </summary>
        private const String WORKERDLLNAME = DorreVik.Common.WorkerName.workerDLL;
        /// <summary>
        /// Passed unchanged to WorkerLoaderInitialize as its second argument; nothing else in this
        /// class reads it.
        /// </summary>
        private const String WORKERDLLKEY = "{WORKER-DLL-KEY-PLACEHOLDER}";
        /// <summary>
        /// First part of the manifest resource name. It has to match the default namespace and
        /// folder under which the module is embedded, or the composed name points at no resource in
        /// the assembly.
        /// </summary>
        private const String TOPLEVELNAMESPACE = "DorreVik.WinForms.ScanFix5";

        /// <summary>
        /// Callback signature handed to native code by WorkerInitialize2 and SetDesignRun. The
        /// delegate object passed in must stay reachable for as long as the native side may call
        /// it, because the function pointer marshaled for it becomes invalid once the garbage
        /// collector reclaims the delegate.
        /// </summary>
        internal delegate bool DesignRunProc(int dwID);

        #region Worker Imports
        // The resource will be initialized and destroyed in the loader class.
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerInitialize")]
        internal static extern int WorkerInitialize(out IntPtr dwID);

        /// <summary>
        /// Takes the id as an int, unlike WorkerInitialize, which hands its id out through an
        /// IntPtr, and returns a second handle through dwPegID. The callback in pfnDRProc is
        /// registered together with the plain int in dwDRData.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerInitialize2")]
        internal static extern int WorkerInitialize2(
            int dwID, out IntPtr dwPegID, DesignRunProc pfnDRProc, 
            int dwDRData);

        /// <summary>
        /// Takes only the id produced by the initialize calls and no ErrorInfo, so its int return
        /// is the only status it reports.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerDestroy")]
        internal static extern int WorkerDestroy(int dwID);

        /// <summary>
        /// The managed name differs from the export: EntryPoint binds it to DesignRun, and
        /// ExactSpelling stops the runtime from also probing for a name with an A or W suffix.
        /// dwUser travels alongside the callback as a plain int.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="DesignRun", ExactSpelling = true)]
        internal static extern int SetDesignRun(int dwID, DesignRunProc pfnDR, 
            int dwUser);

        /// <summary>
        /// The bool return is marshaled as a 4-byte Win32 BOOL, so any nonzero native result reads
        /// as true. The four key words are passed as separate ints in the order pw0, pw1, pw2, pw3.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerIntegratorKey")]
        internal static extern bool WorkerIntegratorKey(
            int dwID,
            int pw0,
            int pw1,
            int pw2,
            int pw3);

        /// <summary>
        /// No CharSet is given, so the string is marshaled as an ANSI char pointer and characters
        /// outside the system code page do not survive the call. ExactSpelling keeps the runtime
        /// from looking for a SetLicensedURLA export.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="SetLicensedURL", ExactSpelling = true)]
        internal static extern int WorkerSetLicensedURL(string LicensedURL);

        /// <summary>
        /// Takes no ErrorInfo. The int return, marshaled as an unsigned 32-bit value, carries the
        /// only status.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetRunTime")]
        internal static extern int WorkerSetRunTime(
            int dwID,
            int dwMode);

        /// <summary>
        /// The mode comes back as a raw int through pVal, while the setter below takes
        /// License.EvaluationChoice, so reading a value and writing it back needs a cast.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetEvalMode")]
        internal static extern int WorkerGetEvalMode(
            int dwID,
            out int pVal);

        /// <summary>
        /// The enum is passed as its underlying integer value, so its numbering has to line up with
        /// the values the native side reports through WorkerGetEvalMode.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetEvalMode")]
        internal static extern int WorkerSetEvalMode(
            int dwID,
            License.EvaluationChoice mode);

        /// <summary>
        /// Same pattern as the evaluation-mode pair: a raw int comes out here, while the setter
        /// below takes License.LicenseChoice.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetLicenseEdition")]
        internal static extern int WorkerGetLicenseEdition(
            int dwID,
            out int pVal);

        /// <summary>
        /// The edition enum crosses as its integer value, the same value space
        /// WorkerGetLicenseEdition returns as an int.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetLicenseEdition")]
        internal static extern int WorkerSetLicenseEdition(
            int dwID,
            License.LicenseChoice edition);

        /// <summary>
        /// Unlike WorkerIntegratorKey, this takes no dwID, so it is not tied to one initialized id.
        /// The four words go in the order pw0 to pw3, and ExactSpelling binds the export name
        /// exactly as written.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="UnlockControl", ExactSpelling = true)]
        internal static extern int WorkerUnlockControl(
            int pw0,
            int pw1,
            int pw2,
            int pw3);

        /// <summary>
        /// hdib is passed by ref, so the native call may replace the handle. The caller has to keep
        /// using the value its variable holds after the call, not a copy taken before it.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerWatermarkHdib")]
        internal static extern int WorkerWatermarkHdib(
            int dwID, ref IntPtr hdib);

        /// <summary>
        /// Takes only the id and answers through its int return; there is no out parameter and no
        /// ErrorInfo.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerNeedWatermark")]
        internal static extern int WorkerNeedWatermark(
            int dwID);

        /// <summary>
        /// The debug setting comes back through an out int; the setter below takes the new value by
        /// value and reports only through its return.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetDebug")]
        internal static extern int WorkerGetDebug(
            int dwID,
            out int pVal);

        /// <summary>
        /// Has no ErrorInfo, unlike the log-file and error-level setters, so a failure shows up
        /// only in the int return.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetDebug")]
        internal static extern int WorkerSetDebug(
            int dwID,
            int newVal);

        /// <summary>
        /// Despite CharSet.Unicode, the path comes back as a raw IntPtr rather than a string. The
        /// caller has to convert it, for example with Marshal.PtrToStringUni, and nothing in this
        /// class frees the native memory behind it.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetDebugLogFile", CharSet = CharSet.Unicode)]
        internal static extern int WorkerGetDebugLogFile(
            int dwID,
            out IntPtr pVal);

        /// <summary>
        /// The path goes out as a null-terminated UTF-16 string. ErrorInfo is a class marked
        /// [In][Out], so the changes the native side makes to it are copied back into the managed
        /// object even when the type is not blittable.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetDebugLogFile", CharSet = CharSet.Unicode)]
        internal static extern int WorkerSetDebugLogFile(
            int dwID, [MarshalAs(UnmanagedType.LPWStr)] String newVal, 
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Reads the level into pVal with no ErrorInfo; the int return is the status.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetErrorLevel")]
        internal static extern int WorkerGetErrorLevel(
            int dwID,
            out int pVal);

        /// <summary>
        /// The setter, unlike the getter above, also receives an ErrorInfo, so details of a
        /// rejected level can come back in it.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetErrorLevel")]
        internal static extern int WorkerSetErrorLevel(
            int dwID,
            int newVal,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// msg is marshaled as a UTF-16 string next to an int val, and errorInfo follows the same
        /// copy-back convention as the other calls.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerLogMessage", CharSet = CharSet.Unicode)]
        internal static extern int WorkerLogMessage(
            int dwID,
            [MarshalAs(UnmanagedType.LPWStr)]String msg,
            int val,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Builds a native image from raw pixels. buf points at the pixel rows, stride gives the
        /// bytes per row, and the new handle comes back through hdib. The palette is passed as a
        /// reference to one RGBQUAD, that is its address, together with nColors. For example, a
        /// 100-pixel-wide 1-bpp row holds 100 bits, so 13 bytes, which a 4-byte aligned layout pads
        /// to a stride of 16.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerImportFromBitmap")]
        internal static extern int WorkerImportFromBitmap(
            int dwID,
            ref IntPtr hdib,
            int bpp,
            int planes,
            int stride,
            int xres,
            int yres,
            int width,
            int height,
            int zeroColor,
            IntPtr buf,
            int nColors,
            ref RGBQUAD pPalette,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Variant without zeroColor, nColors or a palette reference, but buf and stride still
        /// describe the rows. A 24-bpp row of 100 pixels holds 300 bytes, already a multiple of 4,
        /// so the stride there is also 300.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerImportFromBitmap24")]
        internal static extern int WorkerImportFromBitmap24(
            int dwID,
            ref IntPtr hdib,
            int bpp,
            int planes,
            int stride,
            int xres,
            int yres,
            int width,
            int height,
            IntPtr buf,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// A GDI bitmap handle goes in by value as an IntPtr, and the handle of the image created
        /// from it comes back through the ref hdib.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerImportFromHbitmap")]
        internal static extern int WorkerImportFromHbitmap(
            int dwID,
            ref IntPtr hdib,
            IntPtr hbitmap,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The direction is reversed from the import above: the image handle goes in by value and
        /// the new GDI bitmap handle comes out through the ref hbitmap.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerExportToHbitmap")]
        internal static extern int WorkerExportToHbitmap(
            int dwID,
            IntPtr hdib,
            ref IntPtr hbitmap,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Produces a second image handle in newHdib. The source is passed by value, so this call
        /// cannot replace the caller's hdib.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerExportToHdib")]
        internal static extern int WorkerExportToHdib(
            int dwID,
            IntPtr hdib,
            ref IntPtr newHdib,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Takes the handle by value, so the caller's variable still holds the old value after the
        /// call; clearing or discarding it is up to the caller.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerFreeImage")]
        internal static extern int WorkerFreeImage(
            int dwID,
            IntPtr hdib,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The width arrives through a ref int, so the variable passed in must already be assigned,
        /// unlike the out parameters used by the getters above.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetImageWidth")]
        internal static extern int WorkerGetImageWidth(
            int dwID,
            IntPtr hdib,
            ref int imageWidth,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Same ref-int pattern as the width call, with the image handle passed by value.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetImageHeight")]
        internal static extern int WorkerGetImageHeight(
            int dwID,
            IntPtr hdib,
            ref int imageHeight,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Both axes come back as floats in pixels per meter. For example, 300 dpi is 300 / 0.0254,
        /// about 11811 pixels per meter.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerGetImageResolution")]
        internal static extern int WorkerGetImageResolution(
            int dwID,
            IntPtr hdib,
            ref float xPixelsPerMeter,
            ref float yPixelsPerMeter,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Each axis is set by its own call with hdib by ref. Setting X and then Y must pass the
        /// handle left by the first call into the second.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetImageXResolution")]
        internal static extern int WorkerSetImageXResolution(
            int dwID,
            ref IntPtr hdib,
            float xPixelsPerMeter,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Takes the same unit as the getter, so 200 dpi goes in as about 7874 pixels per meter.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint="WorkerSetImageYResolution")]
        internal static extern int WorkerSetImageYResolution(
            int dwID,
            ref IntPtr hdib,
            float yPixelsPerMeter,
            [In][Out]ErrorInfo errorInfo);


        /// <summary>
        /// Immediate deskew: options go in as a class by value. results and errorInfo are
        /// [In][Out], so what the native side writes into them is copied back into the caller's
        /// objects.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerDeskew")]
        internal static extern int WorkerDeskew(
            int dwID, ref IntPtr hdib, 
            InternalDeskewOptions options,
            [In][Out]DeskewResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Same shape as deskew: options go in, results and errorInfo are copied back, and the
        /// image handle may be replaced through the ref.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerDespeckle")]
        internal static extern int WorkerDespeckle(
            int dwID, ref IntPtr hdib,     	
			DespeckleOptions options,	
			[In][Out]DespeckleResults results,	
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The line-removal outcome comes back in the caller's LineRemovalResults object, which the
        /// caller creates before the call.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerRemoveLines")]
        internal static extern int WorkerRemoveLines(
            int dwID, 
            ref IntPtr hdib, 
            LineRemovalOptions options, 
            [In][Out]LineRemovalResults results, 
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The angle is a double and padColor a ref RGBQUAD. [In][Out] on a ref struct adds
        /// nothing, since ref already copies it both ways.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerRotate")]
        internal static extern int WorkerRotate(
            int dwID, 
            ref IntPtr hdib,
            double rotationAngle,     
            [In][Out]ref RGBQUAD padColor,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Takes no options: only the id, the image handle by ref and ErrorInfo.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerMirror")]
        internal static extern int WorkerMirror(
            int dwID, 
            ref IntPtr hdib,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Same three-argument shape as mirror.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerFlip")]
        internal static extern int WorkerFlip(
            int dwID, 
            ref IntPtr hdib,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Same three-argument shape as mirror and flip.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerNegate")]
        internal static extern int WorkerNegate(
            int dwID, 
            ref IntPtr hdib,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Options go in, but there is no results object, so only the return and ErrorInfo report
        /// back.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerDilate")]
        internal static extern int WorkerDilate(
            int dwID, 
            ref IntPtr hdib, 
            DilateOptions options,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Mirrors dilate's signature with its own options type.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerErode")]
        internal static extern int WorkerErode(
            int dwID, 
            ref IntPtr hdib,
            ErodeOptions options,     
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The rectangle is given as x, y, width w and height h. allowPadding is marshaled as a
        /// 4-byte BOOL, and padColor is passed by ref as with rotate and shear.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerGetRectangle")]
        internal static extern int WorkerGetRectangle(
			int dwID,
			ref IntPtr hdib,
			int x,
			int y,
			int w,
			int h,
            bool allowPadding,
            [In][Out]ref RGBQUAD padColor,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Takes no options and no size arguments, only the handle and ErrorInfo.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerSmoothZoom")]
        internal static extern int WorkerSmoothZoom(
            int dwID, 
            ref IntPtr hdib, 
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// degreesClockwise is marshaled explicitly as an 8-byte double, which is also what a
        /// double gets by default.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerShear")]
        internal static extern int WorkerShear(
            int dwID, 
            ref IntPtr hdib,
            [MarshalAs(UnmanagedType.R8)]double degreesClockwise,      
			[In][Out]ref RGBQUAD padColor, 
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The detection outcome is copied back into the caller's BlankPageDetectResults. hdib is
        /// still passed by ref, as in every other image operation here.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerDetectBlankPage")]
        internal static extern int WorkerDetectBlankPage(
            int dwID,
            ref IntPtr hdib,
            BlankPageDetectOptions options,
            [In][Out]BlankPageDetectResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Uses the Internal options type together with the public results type, and the same
        /// pairing appears in the queued insert and get calls below.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerDetectBlankRectangle")]
        internal static extern int WorkerDetectBlankRectangle(
            int dwID,
            ref IntPtr hdib,
            InternalBlankRectangleDetectOptions options,
            [In][Out]BlankRectangleDetectResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Options go in by value and NegativeCorrectionResults is filled and copied back.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerCorrectNegativePage")]
        internal static extern int WorkerCorrectNegativePage(
            int dwID,
            ref IntPtr hdib,
            NegativeCorrectionOptions options,
            [In][Out]NegativeCorrectionResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Blob removal uses the Internal options type here and in its queued forms.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerRemoveBlobs")]
        internal static extern int WorkerRemoveBlobs(
            int dwID,
            ref IntPtr hdib,
            InternalBlobRemovalOptions options,
            [In][Out]BlobRemovalResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Dot-shading removal follows the options-in, results-copied-back pattern.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerRemoveDotShading")]
        internal static extern int WorkerRemoveDotShading(
            int dwID,
            ref IntPtr hdib,
            DotShadingRemovalOptions options,
            [In][Out]DotShadingRemovalResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Inverse-text removal follows the same pattern, with its own results type.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerRemoveInverseText")]
        internal static extern int WorkerRemoveInverseText(
            int dwID,
            ref IntPtr hdib,
            InverseTextOptions options,
            [In][Out]InverseTextResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Takes separate horizontal and vertical factors as 8-byte doubles, so 0.5 and 0.5 ask for
        /// half size on both axes. The queued form of this step takes a RescaleOptions object
        /// instead.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerScale")]
        internal static extern int WorkerScale(
            int dwID,
            ref IntPtr hdib,
            [MarshalAs(UnmanagedType.R8)]double horizontal,
            [MarshalAs(UnmanagedType.R8)]double vertical,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// amount is a plain int here, while the queued form of this step takes a
        /// SmoothObjectsOptions object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerSmoothObjects")]
        internal static extern int WorkerSmoothObjects(
            int dwID,
            ref IntPtr hdib,
            int amount,
            [In][Out]ErrorInfo errorInfo);

		/// <summary>
		/// Unlike the option parameters of the other immediate calls, options is [In][Out], so
		/// values the native side writes into it come back to the caller. autoBinarize is marshaled
		/// as a 4-byte BOOL.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerBinarize")]
        internal static extern int WorkerBinarize(
            int dwID, 
            ref IntPtr hdib,     	
            [In][Out]
			InternalBinarizeOptions options,	
			[MarshalAs(UnmanagedType.Bool)]
			bool autoBinarize,	
            [In][Out]ErrorInfo errorInfo);

		/// <summary>
		/// Border removal takes the Internal options type and copies BorderRemovalResults back.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U4)]
		[DllImport(WORKERDLLNAME, EntryPoint="WorkerRemoveBorder")]
        internal static extern int WorkerRemoveBorder(
            int dwID, 
            ref IntPtr hdib,     	
            InternalBorderRemovalOptions options,	
			[In][Out]BorderRemovalResults results,
			[In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// The immediate comb removal takes CombRemovalOptions, while its queued insert and get
        /// calls take InternalCombRemovalOptions.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U4)]
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerRemoveCombs")]
        internal static extern int WorkerRemoveCombs(
            int dwID,
            ref IntPtr hdib,
            CombRemovalOptions options,
            [In][Out]CombRemovalResults results,
            [In][Out]ErrorInfo errorInfo);

        /// <summary>
        /// Has no return MarshalAs, so its int return uses the default signed 32-bit marshaling,
        /// unlike the U4 returns of most image operations.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerRegisterImage")]
        internal static extern int WorkerRegisterImage(
            int dwID,
            ref IntPtr hdib,
            ImageRegistrationOptions options,
            [In][Out]ImageRegistrationResults results,
            [In][Out] ErrorInfo errorInfo);

        /// <summary>
        /// The text goes in as a UTF-16 string. Here ErrorInfo comes before the string, the reverse
        /// of most calls in this class.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerReadFromStream", CharSet = CharSet.Unicode)]
        internal static extern int WorkerReadFromStream
            (int dwID,
            [In][Out]ErrorInfo info,
            [MarshalAs(UnmanagedType.LPWStr)]String Stream);

        /// <summary>
        /// Writing hands back only a raw pointer in Stream; converting it to a string and any
        /// freeing are left to the caller.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerWriteToStream", CharSet = CharSet.Unicode)]
        internal static extern int WorkerWriteToStream
             (int dwID,
             [In][Out]ErrorInfo info,
             out IntPtr Stream);

        /// <summary>
        /// Runs the queued list on the image. hdib is by ref, so the caller must continue with the
        /// handle it gets back, and the per-step outcomes are read afterwards through the Result
        /// calls.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerExecuteEnhancements")]
        internal static extern int WorkerExecuteEnhancements(
            int dwID,
            ref IntPtr hdib,
            [In][Out]ErrorInfo info);

        /// <summary>
        /// Takes only the id and ErrorInfo, since it acts on the whole queue at once.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsClear")]
        internal static extern int WorkerEnhancementsClear(
            int dwID,
            [In][Out]ErrorInfo info);

        /// <summary>
        /// ErrorInfo comes second and the count last, through a ref int that must be assigned
        /// before the call.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetCount")]
        internal static extern int WorkerEnhancementsGetCount(
            int dwID,
            [In][Out]ErrorInfo info,
            ref int count);

        /// <summary>
        /// The int after ErrorInfo is passed by value, so the caller's variable is not updated by
        /// the call.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsRemove")]
        internal static extern int WorkerEnhancementsRemove(
            int dwID,
            [In][Out]ErrorInfo info,
			[In][Out]int count);

        /// <summary>
        /// Insert calls share one layout: the id, the options for that step, ErrorInfo, then Index
        /// as the position in the queue.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertDeskew")]
        internal static extern int WorkerEnhancementsInsertDeskew(
            int dwID,
            InternalDeskewOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// Despeckle is queued with the same public options type its immediate form uses.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertDespeckle")]
        internal static extern int WorkerEnhancementsInsertDespeckle(
            int dwID,
            DespeckleOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveLines")]
        internal static extern int WorkerEnhancementsInsertRemoveLines(
            int dwID,
            LineRemovalOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued rotate carries its settings in an InternalRotateOptions object instead of the
        /// separate angle and pad colour of WorkerRotate.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRotate")]
        internal static extern int WorkerEnhancementsInsertRotate(
            int dwID,
            InternalRotateOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// Steps without settings are inserted with only the id, ErrorInfo and Index.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertMirror")]
        internal static extern int WorkerEnhancementsInsertMirror(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// Same settings-free shape as the queued mirror.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertFlip")]
        internal static extern int WorkerEnhancementsInsertFlip(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// Same settings-free shape as the queued mirror and flip.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertNegate")]
        internal static extern int WorkerEnhancementsInsertNegate(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertDilate")]
        internal static extern int WorkerEnhancementsInsertDilate(
            int dwID,
            DilateOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertErode")]
        internal static extern int WorkerEnhancementsInsertErode(
            int dwID,
            ErodeOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued crop takes an InternalGetRectangleOptions object instead of the separate x,
        /// y, w, h, padding and colour arguments of WorkerGetRectangle.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertGetRectangle")]
        internal static extern int WorkerEnhancementsInsertGetRectangle(
            int dwID,
            InternalGetRectangleOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertSmoothZoom")]
        internal static extern int WorkerEnhancementsInsertSmoothZoom(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued shear carries its angle in InternalShearOptions rather than as a double
        /// argument.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertShear")]
        internal static extern int WorkerEnhancementsInsertShear(
            int dwID,
			InternalShearOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertDetectBlankPage")]
        internal static extern int WorkerEnhancementsInsertDetectBlankPage(
            int dwID,
            BlankPageDetectOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertDetectBlankRectangle")]
        internal static extern int WorkerEnhancementsInsertDetectBlankRectangle(
            int dwID,
			InternalBlankRectangleDetectOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertCorrectNegativePage")]
        internal static extern int WorkerEnhancementsInsertCorrectNegativePage(
            int dwID,
            NegativeCorrectionOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveBlobs")]
        internal static extern int WorkerEnhancementsInsertRemoveBlobs(
            int dwID,
            InternalBlobRemovalOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveDotShading")]
        internal static extern int WorkerEnhancementsInsertRemoveDotShading(
            int dwID,
            DotShadingRemovalOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveInverseText")]
        internal static extern int WorkerEnhancementsInsertRemoveInverseText(
            int dwID,
            InverseTextOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued rescale uses a RescaleOptions object rather than the two doubles WorkerScale
        /// takes.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRescale")]
        internal static extern int WorkerEnhancementsInsertRescale(
            int dwID,
            RescaleOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertSmoothObjects")]
        internal static extern int WorkerEnhancementsInsertSmoothObjects(
            int dwID,
            SmoothObjectsOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued binarize takes its options by value, without the [In][Out] that the immediate
        /// WorkerBinarize puts on them.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertBinarize")]
        internal static extern int WorkerEnhancementsInsertBinarize(
            int dwID,
			InternalBinarizeOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The automatic variant has its own insert with no options, unlike WorkerBinarize, which
        /// takes options plus a flag.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertAutoBinarize")]
        internal static extern int WorkerEnhancementsInsertAutoBinarize(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveBorder")]
        internal static extern int WorkerEnhancementsInsertRemoveBorder(
            int dwID,
            InternalBorderRemovalOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// The queued comb removal takes the Internal options type.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRemoveCombs")]
        internal static extern int WorkerEnhancementsInsertRemoveCombs(
            int dwID,
            InternalCombRemovalOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsInsertRegisterImage")]
        internal static extern int WorkerEnhancementsInsertRegisterImage(
            int dwID,
            ImageRegistrationOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        /// <summary>
        /// Reports the kind of step at index through a ref SF_Enhancements, so the caller can
        /// choose the matching Get call below.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetOptionType")]
        internal static extern int WorkerEnhancementsGetOptionType(
            int dwID,
            [In][Out]ErrorInfo info,
            Int32 index,
            ref SF_Enhancements optionType);

        /// <summary>
        /// Get calls fill the options object the caller passes in, which is [In][Out] so the native
        /// values are copied back, and Index picks the step.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDeskew")]
        internal static extern int WorkerEnhancementsGetDeskew(
            int dwID,
            [In][Out]InternalDeskewOptions options,
            [In][Out]ErrorInfo info, 
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDespeckle")]
        internal static extern int WorkerEnhancementsGetDespeckle(
            int dwID,
            [In][Out]DespeckleOptions options,
            [In][Out]ErrorInfo info, 
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveLines")]
        internal static extern int WorkerEnhancementsGetRemoveLines(
            int dwID,
            [In][Out]LineRemovalOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        /// <summary>
        /// Reads the rotate settings back into an InternalRotateOptions, the same type the insert
        /// call took.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRotate")]
        internal static extern int WorkerEnhancementsGetRotate(
            int dwID,
            [In][Out]InternalRotateOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        /// <summary>
        /// Steps without settings have Get calls with no options object, so only the return and
        /// ErrorInfo carry anything.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetMirror")]
        internal static extern int WorkerEnhancementsGetMirror(
            int dwID,
            [In][Out]ErrorInfo info, 
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetFlip")]
        internal static extern int WorkerEnhancementsGetFlip(
            int dwID,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetNegate")]
        internal static extern int WorkerEnhancementsGetNegate(
            int dwID,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDilate")]
        internal static extern int WorkerEnhancementsGetDilate(
            int dwID,
            [In][Out]DilateOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetErode")]
        internal static extern int WorkerEnhancementsGetErode(
            int dwID,
            [In][Out]ErodeOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        /// <summary>
        /// The doubled word in the name and entry point is part of the export name and must stay as
        /// written.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetGetRectangle")]
        internal static extern int WorkerEnhancementsGetGetRectangle(
            int dwID,
            [In][Out]InternalGetRectangleOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetSmoothZoom")]
        internal static extern int WorkerEnhancementsGetSmoothZoom(
            int dwID,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetShear")]
        internal static extern int WorkerEnhancementsGetShear(
            int dwID,
            [In][Out]InternalShearOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDetectBlankPage")]
        internal static extern int WorkerEnhancementsGetDetectBlankPage(
            int dwID,
            [In][Out]BlankPageDetectOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDetectBlankRectangle")]
        internal static extern int WorkerEnhancementsGetDetectBlankRectangle(
            int dwID,
			[In][Out]InternalBlankRectangleDetectOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetCorrectNegativePage")]
        internal static extern int WorkerEnhancementsGetCorrectNegativePage(
            int dwID,
            [In][Out]NegativeCorrectionOptions options,
            [In][Out]ErrorInfo info,
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveBlobs")]
        internal static extern int WorkerEnhancementsGetRemoveBlobs(
            int dwID,
            [In][Out]InternalBlobRemovalOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveDotShading")]
        internal static extern int WorkerEnhancementsGetRemoveDotShading(
            int dwID,
            [In][Out]DotShadingRemovalOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveInverseText")]
        internal static extern int WorkerEnhancementsGetRemoveInverseText(
            int dwID,
            [In][Out]InverseTextOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRescale")]
        internal static extern int WorkerEnhancementsGetRescale(
            int dwID,
            [In][Out]RescaleOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetSmoothObjects")]
        internal static extern int WorkerEnhancementsGetSmoothObjects(
            int dwID,
            [In][Out]SmoothObjectsOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        /// <summary>
        /// Reads the binarize settings back into the caller's InternalBinarizeOptions.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetBinarize")]
        internal static extern int WorkerEnhancementsGetBinarize(
            int dwID,
            [In][Out]InternalBinarizeOptions options,
            [In][Out]ErrorInfo info, 
            Int32 Index);

        /// <summary>
        /// The automatic variant has no options to read, so only the status comes back.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetAutoBinarize")]
        internal static extern int WorkerEnhancementsGetAutoBinarize(
            int dwID,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveBorder")]
        internal static extern int WorkerEnhancementsGetRemoveBorder(
            int dwID,
            [In][Out]InternalBorderRemovalOptions options,
            [In][Out]ErrorInfo info, 
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveCombs")]
        internal static extern int WorkerEnhancementsGetRemoveCombs(
            int dwID,
            [In][Out]InternalCombRemovalOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRegisterImage")]
        internal static extern int WorkerEnhancementsGetRegisterImage(
            int dwID,
            [In][Out]ImageRegistrationOptions options,
            [In][Out]ErrorInfo info,  
            Int32 Index);

        /// <summary>
        /// Gives the kind of outcome at index through a ref SF_Enhancements, with index placed
        /// before the output as in the option-type call.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetResultType")]
        internal static extern int WorkerEnhancementsGetResultType(
            int dwID,
            [In][Out]ErrorInfo info, 
            Int32 index,
            ref SF_Enhancements resultType);

        /// <summary>
        /// The count of stored outcomes comes back through a ref int after ErrorInfo.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetResultsCount")]
        internal static extern int WorkerEnhancementsGetResultsCount(
            int dwID,
            [In][Out]ErrorInfo info,
            ref int count);

        /// <summary>
        /// Result calls fill the caller's results object for the step at Index through [In][Out].
        /// ErrorInfo and Index share a line but are still the third and fourth arguments.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDeskewResult")]
        internal static extern int WorkerEnhancementsGetDeskewResult(
            int dwID,
            [In][Out]DeskewResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDespeckleResult")]
        internal static extern int WorkerEnhancementsGetDespeckleResult(
            int dwID,
            [In][Out]DespeckleResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveLinesResult")]
        internal static extern int WorkerEnhancementsGetRemoveLinesResult(
            int dwID,
            [In][Out]LineRemovalResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        /// <summary>
        /// Operations without a results type have Result calls that report only through the return
        /// and ErrorInfo.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRotateResult")]
        internal static extern int WorkerEnhancementsGetRotateResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetMirrorResult")]
        internal static extern int WorkerEnhancementsGetMirrorResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetFlipResult")]
        internal static extern int WorkerEnhancementsGetFlipResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetNegateResult")]
        internal static extern int WorkerEnhancementsGetNegateResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDilateResult")]
        internal static extern int WorkerEnhancementsGetDilateResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetErodeResult")]
        internal static extern int WorkerEnhancementsGetErodeResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetGetRectangleResult")]
        internal static extern int WorkerEnhancementsGetGetRectangleResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetSmoothZoomResult")]
        internal static extern int WorkerEnhancementsGetSmoothZoomResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetShearResult")]
        internal static extern int WorkerEnhancementsGetShearResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        /// <summary>
        /// Copies the blank-page outcome of the step at Index into the caller's
        /// BlankPageDetectResults.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDetectBlankPageResult")]
        internal static extern int WorkerEnhancementsGetDetectBlankPageResult(
            int dwID,
            [In][Out]BlankPageDetectResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetDetectBlankRectangleResult")]
        internal static extern int WorkerEnhancementsGetDetectBlankRectangleResult(
            int dwID,
            [In][Out]BlankRectangleDetectResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetCorrectNegativePageResult")]
        internal static extern int WorkerEnhancementsGetCorrectNegativePageResult(
            int dwID,
            [In][Out]NegativeCorrectionResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveBlobsResult")]
        internal static extern int WorkerEnhancementsGetRemoveBlobsResult(
            int dwID,
            [In][Out]BlobRemovalResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveDotShadingResult")]
        internal static extern int WorkerEnhancementsGetRemoveDotShadingResult(
            int dwID,
            [In][Out]DotShadingRemovalResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveInverseTextResult")]
        internal static extern int WorkerEnhancementsGetRemoveInverseTextResult(
            int dwID,
            [In][Out]InverseTextResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRescaleResult")]
        internal static extern int WorkerEnhancementsGetRescaleResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetSmoothObjectsResult")]
        internal static extern int WorkerEnhancementsGetSmoothObjectsResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetBinarizeResult")]
        internal static extern int WorkerEnhancementsGetBinarizeResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetAutoBinarizeResult")]
        internal static extern int WorkerEnhancementsGetAutoBinarizeResult(
            int dwID,
            [In][Out]ErrorInfo info, Int32 Index);

        /// <summary>
        /// Border removal has both a results object and the trailing Index, so its outcome reads
        /// back like deskew's.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveBorderResult")]
        internal static extern int WorkerEnhancementsGetRemoveBorderResult(
            int dwID,
			[In][Out]BorderRemovalResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        /// <summary>
        /// Comb removal's outcome comes back in the public CombRemovalResults type, while its
        /// queued options are the Internal type.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRemoveCombsResult")]
        internal static extern int WorkerEnhancementsGetRemoveCombsResult(
            int dwID,
			[In][Out]CombRemovalResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        /// <summary>
        /// The registration outcome comes back in ImageRegistrationResults, the same type the
        /// immediate call fills.
        /// </summary>
        [DllImport(WORKERDLLNAME, EntryPoint = "WorkerEnhancementsGetRegisterImageResult")]
        internal static extern int WorkerEnhancementsGetRegisterImageResult(
            int dwID,
            [In][Out]ImageRegistrationResults Results,
            [In][Out]ErrorInfo info, Int32 Index);

        #endregion

		#region Worker Dll Loading

		#region Download Code

        /// <summary>
        /// Returns the const unchanged; the loader receives it as the module name, so it equals the
        /// name every import binds to.
        /// </summary>
        private static String GetWorkerDllName()
        {
            return WORKERDLLNAME;
        }

        /// <summary>
        /// Builds the manifest resource name by joining the top-level namespace and the module file
        /// name with a dot. For example, "DorreVik.WinForms.ScanFix5" and
        /// "DorreVik.Common.ScanFix5.5.0.62.0.ssm" give
        /// "DorreVik.WinForms.ScanFix5.DorreVik.Common.ScanFix5.5.0.62.0.ssm".
        /// </summary>
        private static String GetWorkerDllResourceName()
        {
            //the resource will actually be an ssm file
            String dllName = WORKERDLLNAME.Replace(".dll", ".ssm");

            //the namespace x-ref the folder structure in visual studio
            return TOPLEVELNAMESPACE + "." + dllName;
        }
        
        /// <summary>
        /// Places the native module through a new WorkerLoader at most once until UnloadWorkerDll
        /// clears the flag. Later calls while the flag is set return without doing anything.
        /// </summary>
        internal static void LoadWorkerDllFromResource()
        {
            // Locking on the type object serializes this with UnloadWorkerDll, which takes the
            // same lock, so a load and an unload cannot interleave on the shared fields.
            lock (typeof(WorkerImports))
            {
                // Both handlers throw the caught object on to the caller. A WorkerLoaderException
                // therefore still reaches the caller as that type, and the flag stays false after
                // any failure.
                try
                {
                    // Checked inside the lock, so two threads arriving together create only one
                    // loader.
                    if (!workerDllLoaded)
                    {
                        //Caller MUST release workerLoader resource.
                        workerLoader = new WorkerLoader();
                        // Passes the name the imports bind to, the key, and the resource name
                        // built from the namespace. If this throws, the flag below is not set, so
                        // the next call builds a fresh loader and tries again.
                        workerLoader.WorkerLoaderInitialize
                            (GetWorkerDllName(),
                            WORKERDLLKEY,
                            GetWorkerDllResourceName());

                        workerDllLoaded = true;
                    }
                }
                catch (WorkerLoaderException wle)
                {
                    throw wle;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// this method exists primarily for visual designer support
        /// the system loads the worker dll before asking for control
        /// information.  in this case we need to unload the dll because
        /// we are running inside of visual studio and so that we can
        /// possibly fix errors and recompile the control. 
        /// </summary>
        internal static void UnloadWorkerDll()
        {
            // Same lock as the load, so an unload waits for a load in progress to finish.
            lock (typeof(WorkerImports))
            {
				// When nothing is loaded this does nothing, so a second call, or a call before any
				// load, has no effect.
				if (workerDllLoaded)
				{
					// Terminate goes through the loader instance that placed the module: only a
					// LoadWorkerDllFromResource call that runs the load creates it, and
					// workerDllLoaded being true means it reached WorkerLoaderInitialize.
					workerLoader.WorkerLoaderTerminate();
					// Clearing the flag lets a later LoadWorkerDllFromResource create a new
					// loader. The old instance stays in workerLoader until that call replaces it.
					workerDllLoaded = false;
				}
            }
        }
        
        #endregion

        /// <summary>
        /// Shared by every caller in the AppDomain and only changed while holding the type lock. It
        /// is false both before the first load and after an unload.
        /// </summary>
        private static Boolean workerDllLoaded = false;
        /// <summary>
        /// The loader behind the current load: null until the first load, then replaced by each
        /// load that runs.
        /// </summary>
        private static WorkerLoader workerLoader = null;
		#endregion

    }
}
