/*
 * Five record states; exists is listed first, so it is the default zero value.
 */
namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public enum RecordStatus { exists, added, error, verified, doesNotExist};    
}
