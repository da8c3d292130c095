// The settings of the current player session (team setups, screen choices), a ConfigStore.
public class SessionManagerBase : ConfigStore
{
}
