/*
 * Declares source control operations for checking out a file and asking whether a path is new.
 */
namespace ApiGenerator.Contracts.SourceControl
{
	public interface ISourceControl
	{
		void CheckoutFile(string filePath);
		bool IsNew(string filepath);
	}
}
