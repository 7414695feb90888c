/*
 * Loads the current character prefab first, then initializes or resets the resource pool,
 * depending on whether Initialize or Reset is called.
 */
using UnityEngine;

public class ResourceController : MonoBehaviour
{
    // 리소스 테이블
    public ResourceTable table;
    // 리소스 풀
    public ResourcePool pool;
    // 리소스 로드
    public ResourceLoad load;

    public void Initialize()
    {
        load.CharacterLoading();
        pool.Initialize();
    }

    public void Reset()
    {
        load.CharacterLoading();
        pool.Reset();
    }
}
