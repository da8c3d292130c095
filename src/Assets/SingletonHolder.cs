public class SingletonHolder : IInstanceHolder<AiBehaviorTree> {

	public static SingletonHolder Instance { get; private set; }

	public SingletonHolder() {
		Instance = this;
	}
}
