/*
 * Three roles; NotAssigned is listed first, so it is the default value zero.
 */
namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public enum ManagerTypes 
    { 
        NotAssigned, 
        Source, 
        Target };
}
