/*
 * Places an outfit piece onto a stickman in one of three ways chosen by Equip: under a skeleton
 * limb of an animation model, under a limb of a physics model, or as a flattened copy built from
 * Image components inside a UI RectTransform. The limb placements reapply localPosition,
 * localRotation and localScale, which SaveConfiguration captures from the current transform, so
 * the piece has to be posed and saved before it is equipped. Limb equips hide the limb's own
 * sprite unless showParentGraphics is set, and Unequip shows it again and destroys the piece.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OutfitItem : EquipmentItem
{
    #region Public Variables

    /// <summary>
    /// Name passed to the skeleton's limb lookup; the piece is parented to the first child of that
    /// limb's transform.
    /// </summary>
    public string            targetLimbName;
    /// <summary>
    /// Pose relative to that limb child, written by SaveConfiguration and applied on each limb
    /// equip.
    /// </summary>
    public Vector3           localPosition;
    public Quaternion        localRotation;
    public Vector3           localScale;

    // Runtime
    public Transform         currentLimbParent;
    /// <summary>
    /// When false, limb equips disable the limb child's SpriteRenderer so only the outfit is drawn;
    /// currentLimbParent keeps that limb child so Unequip can enable it again.
    /// </summary>
    public bool              showParentGraphics = false;

    [Header("UITransformation")]
    // UI Item Creation Configurations
    public float             positionModifier = 100f;
    /// <summary>
    /// Scales the UI copy: a renderer 0.5 world units right of the piece gets anchored x 0.5 * 100
    /// = 50, and one with lossyScale 1 and a 64-pixel-wide sprite gets x scale 64 * 0.01 = 0.64.
    /// </summary>
    public float             scaleModifier    = 0.01f;
    // End of UI Item 
    public float             rootScaleModifier = 720f;
    #endregion


    #region Unity Functions

    #endregion


    #region Class Functions

    /// <summary>
    /// Runs the base unequip first, then destroys the whole piece rather than just detaching it.
    /// </summary>
    public override void Unequip()
    {
        base.Unequip();

        // After a UI-only equip there is no limb parent whose sprite needs showing again.
        if (currentLimbParent != null && currentLimbParent.GetComponent<SpriteRenderer>())
            currentLimbParent.GetComponent<SpriteRenderer>().enabled = true;

        // Destroy is deferred and meant for play mode, so outside play mode, such as in the
        // editor, DestroyImmediate removes the object at once.
        switch (Application.isPlaying)
        {
            case true:
                Destroy(this.gameObject);
                break;

            case false:
                DestroyImmediate(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Runs the base equip, then the placement for the target; rectTransform is only used for
    /// ui_image, and any other target gets only the base behaviour.
    /// </summary>
    public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
    {
        base.Equip(target, skeleton, rectTransform);

        if (target == EquipTargetType.animation_model)
            EquipAnimation(skeleton);

        else if (target == EquipTargetType.physics_model)
            EquipPhysics(skeleton);

        else if (target == EquipTargetType.ui_image)
            EquipUIImage(rectTransform);
    }

    /// <summary>
    /// Records the pose relative to the current parent, so it should be called while the piece sits
    /// under the limb child it will later be equipped to.
    /// </summary>
    public virtual void SaveConfiguration()
    {
        this.localPosition = this.transform.localPosition;
        this.localRotation = this.transform.localRotation;
        this.localScale    = this.transform.localScale;
    }

    public virtual void SaveConfigurationAll()
    {
        this.SaveConfiguration();
    }

    /// <summary>
    /// Finds the skeleton holder from the given transform with the extension lookup, then equips
    /// onto the animation model.
    /// </summary>
    public virtual void EquipAnimationTransform(Transform holderTransform)
    {
        IStickmanSkeletonHolder skeleton = holderTransform.GetComponentInParentRecursively<IStickmanSkeletonHolder>(true);
        this.EquipAnimation(skeleton);
    }

    /// <summary>
    /// Builds a UI copy under rectT: one Image per SpriteRenderer of this piece, placed, rotated
    /// and scaled relative to the piece, then ordered so a higher sortingOrder draws on top. The
    /// piece itself is not moved and currentLimbParent is left unchanged.
    /// </summary>
    public virtual void EquipUIImage(Transform rectT)
    {
        List<SpriteRenderer> orderedRenderers = new List<SpriteRenderer>();

        // First parent
        GameObject rootParent = new GameObject("UIGenerated [" + this.gameObject.name + "]");
        rootParent.transform.SetParent(rectT);
        RectTransform rootRectT        = rootParent.AddComponent<RectTransform>();
        rootParent.transform.localScale = new Vector3(1, 1, 1);
        rootRectT.anchoredPosition     = new Vector2(0, 0);
        rootRectT.sizeDelta            = new Vector2(1, 1);
        // Keeps the root's world x and y while forcing its world z to 0.
        rootParent.transform.position  = new Vector3(rootParent.transform.position.x, rootParent.transform.position.y, 0);

        Dictionary<string, Transform> addedChildren = new Dictionary<string, Transform>();
        int addCount = 0;

        //Add them all into list
        foreach (SpriteRenderer renderer in this.transform.GetComponentsInChildren<SpriteRenderer>())
        {
            orderedRenderers.Add(renderer);
        }

        int[] orders = new int[orderedRenderers.Count];
        int[] siblingIds = new int[orderedRenderers.Count];

        //Reset all orders
        for (int i = 0; i < orders.Length; i++)
        {
            orders[i] = orderedRenderers[i].sortingOrder;
            siblingIds[i] = i;
        }

        //Reorder the whole
        for (int i = 0; i < orderedRenderers.Count; i++)
        {
            for (int j = 0; j < orderedRenderers.Count - 1; j++)
            {
                if (orders[j + 1] > orders[j])
                {
                    int a = orders[j];
                    orders[j] = orders[j + 1];
                    orders[j + 1] = a;

                    int b = siblingIds[j];
                    siblingIds[j] = siblingIds[j + 1];
                    siblingIds[j + 1] = b;
                }
            }
        }

        Transform[] siblings = new Transform[orderedRenderers.Count];

        // Children are created in original renderer order, so siblings[k] matches
        // orderedRenderers[k] and siblingIds can index into it.
        for (int i = 0; i < orderedRenderers.Count; i++)
        {
            GameObject child = new GameObject("Child_" + addCount);
            child.transform.SetParent(rootParent.transform);

            RectTransform rt = child.AddComponent<RectTransform>();

            Image it = child.AddComponent<Image>();
            it.sprite        = orderedRenderers[i].sprite;
            it.color         = orderedRenderers[i].color;
            it.raycastTarget = false;

            // The Vector2 cast drops the world z offset; rotation is the turn from the piece's
            // right axis to the renderer's, and scale combines world scale with the sprite's pixel
            // size.
            rt.anchoredPosition = (Vector2)(orderedRenderers[i].transform.position - this.transform.position) * this.positionModifier;
            rt.localRotation    = Quaternion.FromToRotation(this.transform.right, orderedRenderers[i].transform.right);
            rt.localScale       = new Vector3(orderedRenderers[i].transform.lossyScale.x * it.sprite.rect.width, orderedRenderers[i].transform.lossyScale.y * it.sprite.rect.height, 1f) * this.scaleModifier;
                
            siblings[i] = child.transform;
            addCount++;
        } 

        // With siblingIds [2, 0, 1], children 2, 0 and 1 are moved to the front in turn, giving
        // final order 1, 0, 2, that is sortingOrders 0, 2, 5. Renderers with equal orders end up
        // in reverse of their original order.
        for (int i = 0; i < orderedRenderers.Count; i++)
        {
            // Each call moves the next child in descending sortingOrder to the front, so the lowest
            // order ends up first and is drawn underneath the others.
            siblings[siblingIds[i]].SetAsFirstSibling();
        } 

        // The root scale is applied last, after every child's position and scale were set while
        // the root was at scale 1.
        rootParent.transform.localScale = new Vector3(rootScaleModifier, rootScaleModifier, 1);
    }

    /// <summary>
    /// Reparents under the limb's first child and then overwrites the local pose, so the result
    /// depends only on the saved values and not on where the piece was before.
    /// </summary>
    protected virtual void EquipAnimation(IStickmanSkeletonHolder skeleton)
    {
        this.currentLimbParent = skeleton.GetSkeletonLimbs().GetSkeletonLimb(targetLimbName).GetLimbTransform().GetChild(0);

        this.transform.SetParent(currentLimbParent);

        this.transform.localPosition = localPosition;
        this.transform.localRotation = localRotation;
        this.transform.localScale    = localScale;

        if (currentLimbParent.GetComponent<SpriteRenderer>())
            currentLimbParent.GetComponent<SpriteRenderer>().enabled = this.showParentGraphics;
    }

    /// <summary>
    /// Same placement as EquipAnimation, applied to the physics model's skeleton.
    /// </summary>
    protected virtual void EquipPhysics(IStickmanSkeletonHolder skeleton)
    {
        this.currentLimbParent = skeleton.GetSkeletonLimbs().GetSkeletonLimb(targetLimbName).GetLimbTransform().GetChild(0);

        this.transform.SetParent(currentLimbParent);

        this.transform.localPosition = localPosition;
        this.transform.localRotation = localRotation;
        this.transform.localScale    = localScale;

        if (currentLimbParent.GetComponent<SpriteRenderer>())
            currentLimbParent.GetComponent<SpriteRenderer>().enabled = this.showParentGraphics;
    }

    #endregion
}
