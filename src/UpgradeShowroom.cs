/*
 * Plays a timed swap of showroom models: SetActive blocks showroom interaction, shows the
 * transformer object, hides the static models and starts a countdown of transformDuration. When
 * Update finds the countdown done, it restores interaction and the static models, hides the
 * transformer and shows the auto-disable objects, which a separate 2-second timer hides again.
 */
using UnityEngine;

public class UpgradeShowroom : MonoBehaviour
{
    public Transform[] staticTransforms;
    public Transform[] autoDisableTransforms;
    private float autoDisableTime=0;

    public Transform transformerTransform;
    public float transformDuration;
    private bool isTransforming=false;
    private float transformFinishCountdown;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isTransforming)
        {
            transformFinishCountdown -= Time.deltaTime;

            // Runs once per transform because isTransforming is cleared here.
            if (transformFinishCountdown <= 0f)
            {
                ShowRoomManager.EnableInteraction = true;
                isTransforming = false;

                EnableStaticModel();

                if (transformerTransform != null)
                {
                    transformerTransform.gameObject.SetActive(false);
                }
                for (int i = 0; i < autoDisableTransforms.Length; i++)
                {
                    autoDisableTransforms[i].gameObject.SetActive(true);
                }
                autoDisableTime = 2f;
            }
        }

        // Independent of isTransforming, so the 2-second hide still happens if SetActive starts
        // another transform meanwhile.
        if (autoDisableTime > 0)
        {
            autoDisableTime -= Time.deltaTime;
            if (autoDisableTime <= 0f)
            {
                for (int i = 0; i < autoDisableTransforms.Length; i++)
                {
                    autoDisableTransforms[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Despite the name, this only starts the transform; it does not change this object's own
    /// active state.
    /// </summary>
    public void SetActive()
    {
        ShowRoomManager.EnableInteraction = false;
        isTransforming = true;
        transformFinishCountdown = transformDuration;

        
        if (transformerTransform != null)
        {
            transformerTransform.gameObject.SetActive(true);
        }

        for (int i = 0; i < staticTransforms.Length; i++)
        {
            staticTransforms[i].gameObject.SetActive(false);
        }
    }

    private void EnableStaticModel()
    {
        for (int i = 0; i < staticTransforms.Length; i++)
        {
            staticTransforms[i].gameObject.SetActive(true);
        }
    }
}
