/// <summary>
/// Keeps a static reference to the last constructed instance, set by the constructor; all six Fetch
/// methods return that same reference, which is null until an instance is created.
/// </summary>
public class SingletonHolder : IInstanceHolder<AiBehaviorTree> {

	public static SingletonHolder Instance { get; private set; }

	public SingletonHolder() {
		Instance = this;
	}
	public static SingletonHolder FetchInstanceOne() { return Instance; }
	public static SingletonHolder FetchInstanceTwo() { return Instance; }
	public static SingletonHolder FetchInstanceThree() { return Instance; }
	public static SingletonHolder FetchInstanceFour() { return Instance; }
	public static SingletonHolder FetchInstanceFive() { return Instance; }
	public static SingletonHolder FetchInstanceSix() { return Instance; }
}
