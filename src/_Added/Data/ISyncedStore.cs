// A store of the player's data that the player-data sync carries, under its key: its data as it keeps it, and a copy taken in its place
public interface ISyncedStore
{
	string GetSyncKey();
	string Export();
	void Import(string data);
}
