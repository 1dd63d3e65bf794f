namespace DorreVik.WinForms.ScanFix5
{
	/// <summary>
	/// The kind of a queued step, one for each WorkerEnhancementsInsert call, in their order.
	/// </summary>
	public enum SF_Enhancements
	{
		Deskew,
		Despeckle,
		RemoveLines,
		Rotate,
		Mirror,
		Flip,
		Negate,
		Dilate,
		Erode,
		GetRectangle,
		SmoothZoom,
		Shear,
		DetectBlankPage,
		DetectBlankRectangle,
		CorrectNegativePage,
		RemoveBlobs,
		RemoveDotShading,
		RemoveInverseText,
		Rescale,
		SmoothObjects,
		Binarize,
		AutoBinarize,
		RemoveBorder,
		RemoveCombs,
		RegisterImage
	}
}
