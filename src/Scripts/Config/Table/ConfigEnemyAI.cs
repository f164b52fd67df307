/// <summary>
/// Returns the first row matching both enemy id and AI id, or the default value if none matches.
/// </summary>
public class ConfigEnemyAI : BNDataTable<ConfigEnemyAIRecord>
{
    public ConfigEnemyAIRecord GetConfig(int enemyID, int enemyAIID)
    {
        return records.Find(config => config.enemy_id == enemyID && config.enemy_ai_id == enemyAIID);
    }
}
