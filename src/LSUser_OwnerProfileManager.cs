/*
 * Builds the ordered loader type lists for the owner profile. List puts the one-time loaders
 * first, then ReloadList, which ends with MinimumReloadList, so LoadJsons_OwnerProfile is always
 * the last type in each list.
 */
using System.Linq;

public class LSUser_OwnerProfileManager<T> : ILoadStreamUserCollection<T>
{
	public override System.Type[] List()
	{
		return new System.Type[]
			{
				// 起動後１度だけ読み込む物
				typeof(LoadJsons_SceneRenderSettings),
				typeof(LoadJsons_MstTutorial),
				typeof(LoadJsons_MstUserLevel),
				typeof(LoadJsons_QuestCategList),
			}
			.Concat(ReloadList()).ToArray();
	}

	public System.Type[] ReloadList(){
		return new System.Type[]
			{
				typeof(LoadJsons_QuestLastInfo),
			}
			.Concat(MinimumReloadList()).ToArray();
	}

	public System.Type[] MinimumReloadList(){
		return new System.Type[]
			{
				// リロード
				// ここは必ずロードマネージャの設定の最後にしてください
				typeof(LoadJsons_OwnerProfile),
			};
	}
}
