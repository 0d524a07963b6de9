/*
 * Declares a settable csprojlocation string used as a source control option.
 */
namespace ApiGenerator.Contracts.SourceControl
{
	public interface ISourceControlOptions
	{
		string csprojlocation { get; set; }
	}
}
