/*
 * Chooses an analog, binary or multistate table; analogTable is the zero default.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
	public enum TTableType
	{
		analogTable,
		binaryTable,
		multistateTable
	}
}
