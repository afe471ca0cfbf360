using UnityEngine;

/// <summary>
/// メインメニュー(このコードにはないタイトル側の画面)。ステージ設定だけを持つ。
/// </summary>
public class MainMenuView : MonoBehaviour
{
	// ステージ(selEnemy)ごとの設定: 列0 背景(2 = 酒場)、列1 フェイント抽選(1 = あり)
	public static int[,] m_game_mode = new int[,] {
		{ 0, 0 },
		{ 0, 1 },
		{ 2, 1 },
	};
}
