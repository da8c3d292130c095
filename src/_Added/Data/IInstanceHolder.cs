// A repository kept in memory only (e.g. the tutorial's AIs).
public class IInstanceHolder<T> : Initializer<T> where T : StorableObject
{
}
