using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : GameScreen
{
    public ScrollableList elementsList;
    protected GameEngine gameEngine;

	public Transform shopScenesParent;
	public Transform initialPos;

	public ShopScene[] scenesPrefabs;
	protected ShopScene currentShopScene;
	protected Dictionary<int, ShopScene> scenesPrefs;

	public Transform leftTr;
	public Transform rightTr;

    /// <summary>
    /// Must run before the other methods, since gameEngine is only assigned here and the list is
    /// seeded with the engine's current mask id.
    /// </summary>
    public void init(List<Mask> masks, GameEngine gameE)
    {
        this.gameEngine = gameE;
        elementsList.init(masks, this, gameEngine.getCurrentMaskId());
    }

    public override void show()
    {
        base.show();
        elementsList.scrollToSelected();
    }

    public void focusElement(MaskElement el)
    {
        elementsList.focusElement(el);
    }

    public override void hide()
    {
        base.hide();
		if (currentShopScene != null) {
			currentShopScene.hide ();
			// The old scene is hidden now but its object lives 0.3 s longer; nulling the field
			// lets the next createSceneMiniature build a fresh scene instead of returning early.
			Destroy (currentShopScene.gameObject, 0.3f);
			currentShopScene = null;
		}
    }

	public void createSceneMiniature(int maskId) {
		// Asking again for the mask already shown does nothing.
		if (currentShopScene != null && currentShopScene.sceneId == maskId)
			return;
		var prefab = getScenePrefab (maskId);
		var clone = Instantiate (prefab.gameObject, initialPos.position, Quaternion.identity);
		clone.transform.parent = shopScenesParent;
		// The new clone is created before the old one is hidden and destroyed, so for up to 0.3 s
		// both exist under shopScenesParent.
		if (currentShopScene != null) {
			currentShopScene.hide ();
			Destroy (currentShopScene.gameObject, 0.3f);
		}

		currentShopScene = clone.GetComponent<ShopScene> ();
		currentShopScene.init (leftTr, rightTr);
		currentShopScene.show ();
	}

	protected ShopScene getScenePrefab(int maskId) {
		// Prefabs are reused cyclically: with 5 prefabs, mask 7 gets index 2. An empty array
		// throws here.
		return scenesPrefabs [maskId % scenesPrefabs.Length];
	}
		
    void Update()
    {
        // Touch and snapping run only while the screen is visible.
        if (isVisible())
        {
            elementsList.handleTouch();
            elementsList.handleSnap();
        }
    }

    public void handleSelectMask(int maskId)
    {
        gameEngine.selectMask(maskId);
        elementsList.setCurrentSelectedId(maskId);
    }

    public void setBackOnFocus(bool flag)
    {
        elementsList.setBackOnFocus(flag);
    }

    public void handleUnlockMask(int maskId)
    {
        elementsList.setUnlocked(maskId);
    }

    public bool tryBuyMask(int maskId, int stars)
    {
        return gameEngine.tryBuyMask(maskId, stars);
    }

    public void focusMoreMoney()
    {
        elementsList.focusFirst();
    }
}
