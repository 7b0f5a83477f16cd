// Changes the number of shards the player gets (negative: fewer).
public class ShardDifficultyModifier : DifficultyModifierBase, ShardModifierInterface
{
    public int shardChange = -1;

    public int shardModifier()
    {
        return shardChange;
    }
}
