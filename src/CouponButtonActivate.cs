/*
 * Activates the assigned GameObject and logs a message whenever ActiveCouponButton is called.
 */
using UnityEngine;

public class CouponButtonActivate : MonoBehaviour
{
    public GameMaster gm;
    public GameObject activeObject;
    
    public void ActiveCouponButton()
    {
        this.activeObject.gameObject.SetActive(true);
        Debug.Log("Android Coupon On");
    }
}
