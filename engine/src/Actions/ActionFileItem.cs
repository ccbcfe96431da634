/*
 * Declares an action item that runs on a filename it may replace and can save itself to a writer.
 */
namespace engine.Actions
{
	public interface ActionFileItem
	{
		void Run( ref string filename ) ;
		void save( System.IO.StreamWriter file ) ; 
	}
}
