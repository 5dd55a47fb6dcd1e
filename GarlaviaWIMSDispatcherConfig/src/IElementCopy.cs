/*
 * Lets a configuration element return a new element carrying its values.
 */
using System.Configuration;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
    public interface IElementCopy
    {
        ConfigurationElement ElementCopy();
    }
}
