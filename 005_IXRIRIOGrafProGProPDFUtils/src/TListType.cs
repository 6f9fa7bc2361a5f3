/*
 * Chooses parameter, signal or combined lists; with none last, a zero default means parameterList.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
	public enum TListType
	{
		parameterList,
		signalList,
		paramterAndSignalList,
		none
	}
}
