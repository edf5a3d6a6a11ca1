/*
 * Runs a splash screen: the logo pieces fade in and shake every 0.3 s while the target scene loads
 * in the background with activation held back. Once loading reaches 0.9 and two seconds have
 * passed, the shaking stops, pieces 1–2, 4–5 and 7–8 slide onto pieces 0, 3 and 6, and activation
 * is released when the last slide ends.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoUI : MonoBehaviour
{
    [SerializeField]
    private Image[] img_ShakeArr;

    private AsyncOperation asyncOperation;

    public string TargetSceneName = "game";

    private float time;

    /// <summary>
    /// One slot per shake tween; ChangeScene kills all nine and moves piece 8, so img_ShakeArr
    /// needs at least nine images.
    /// </summary>
    private Tweener[] tweenerArr = new Tweener[9];

    void Start()
    {
        for (int i = 0; i < img_ShakeArr.Length; i++)
        {
            img_ShakeArr[i].DOFade(1, 0.4f);
        }
        StartCoroutine(Shake());//同协程开启震动

        asyncOperation = SceneManager.LoadSceneAsync(TargetSceneName);//异步加载目标场景
        asyncOperation.allowSceneActivation = false;//阻止场景切换
    }

    void Update()
    {
        time += Time.deltaTime;
        // Unity holds loading progress at 0.9 while allowSceneActivation is false, so 0.9 means
        // the scene has finished loading.
        if (asyncOperation.progress >= 0.9f && time >= 2)//等待震动播放完毕且资源加载完毕
        {
            ChangeScene();
        }
    }
    IEnumerator Shake()
    {
        while (true)
        {
            for (int i = 0; i < img_ShakeArr.Length; i++)
            {
                tweenerArr[i] = img_ShakeArr[i].transform.DOShakePosition(0.3f, 1, 10, 90, false, true);
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void ChangeScene()
    {
        //停止震动
        StopAllCoroutines();
        for (int i = 0; i < tweenerArr.Length; i++)
        {
            tweenerArr[i].Kill();
        }
        //logo碎片汇聚
        img_ShakeArr[1].transform.DOMove(img_ShakeArr[0].transform.position, 0.5f);
        img_ShakeArr[2].transform.DOMove(img_ShakeArr[0].transform.position, 0.5f);

        img_ShakeArr[4].transform.DOMove(img_ShakeArr[3].transform.position, 0.5f);
        img_ShakeArr[5].transform.DOMove(img_ShakeArr[3].transform.position, 0.5f);

        img_ShakeArr[7].transform.DOMove(img_ShakeArr[6].transform.position, 0.5f);
        img_ShakeArr[8].transform.DOMove(img_ShakeArr[6].transform.position, 0.5f)
        .onComplete = delegate {
            //切换场景
            asyncOperation.allowSceneActivation = true;
        };
        
    }
}
