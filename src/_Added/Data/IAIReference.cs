// A step of an AI navigation path: an AI (AiBehaviorTree) or one of its nodes (AINode).
public interface IAIReference
{
}
