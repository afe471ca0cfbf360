using UnityEngine;

public class Fade : MonoBehaviour {

    // フェードにかかる時間
    private float fadeTime = 2.0f;

    // 現在の経過時間
    private float currentRemainTime;

    //アルファ値の入れ物
    private float fadeOutVal = 0.3f;

    //画像の取得用
    private SpriteRenderer spRenderer;
    // Use this for initialization
    void Start () {
        //初期化
        currentRemainTime = 0.0f;
        //SpriteRendererの取得
        spRenderer = GetComponent<SpriteRenderer>();
        //アルファ値を0にセット
        float alpha = currentRemainTime / fadeTime;

        //色情報だけ入れる変数
        Color imageColor = spRenderer.color;
        //アルファ値
        imageColor.a = alpha;
        //色情報を画像にセット
        spRenderer.color = imageColor;
    }

    // Update is called once per frame
    void Update () {
        //経過時間の加算
        currentRemainTime += Time.deltaTime;

        // フェードの経過時間がフェードにかかる時間を超えていたら処理しない
        if (currentRemainTime >= fadeTime)
        {
            // After 2 s the sprite keeps its last alpha and nothing more happens here.
            return;
        }
        // フェードにかかる割合
        float fadeRate = currentRemainTime / fadeTime;
        // フェードの経過時間からアルファを求める
        // alpha = 経過時間 / フェードにかかる時間
        Color color = spRenderer.color;
        // fadeRateが0.3(規定値)を超えていたらアルファ値を入れない
        if (fadeRate <= fadeOutVal)
        {
            // Alpha follows elapsed/fadeTime only up to 0.3, which covers the first 0.6 s. At 0.5
            // s, for example, alpha is 0.25. After that it stays at the last value set.
            color.a = fadeRate;
        }

        spRenderer.color = color;
    }

    /// <summary>Fadeから呼ばれる処理</summary>
    public void FadeDestroy()
    {
        Destroy(this.gameObject);
    }
}
