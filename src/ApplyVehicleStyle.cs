/*
 * Applies a Style to a drag-car prefab by choosing which hood, spoiler, exhaust, parachute and
 * wheelie-bar children are visible, swapping the wheel models, and painting the body, hoods,
 * spoiler and extra body parts. SetAccessories is the main entry: it stores the style, calls
 * LoadStyleComponents to rebuild the hood and spoiler lists and locate the wrap, wheel holders and
 * flames, toggles the accessories, rebuilds the wheels, reads back the wrap and finally paints
 * through the private SetColor. mainMaterial is the shared paint source: SetHoodColor and
 * SetSpoilerColor copy its _BaseColor, so they run again after each body recolor. Reflection maps
 * come from UIController.Instance, chosen as the matte, chrome or normal cube map from the style's
 * isMatte and isExtraGloss flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApplyVehicleStyle : MonoBehaviour {
	/// <summary>
	/// The style most recently given to SetAccessories. SetColor(Color) writes its Color, and
	/// SetAccessories and SetHoodColor rewrite its Hood and Spoiler names.
	/// </summary>
	public Style style;
	/// <summary>
	/// When false, SetHoodColor, both SetColor overloads and SetBodyPartColors return at once, and
	/// SetAccessories skips all painting.
	/// </summary>
	public bool customizableColor = true;
	/// <summary>
	/// Body paint material. SetColor replaces it with the material now in the body renderer's slot,
	/// and the Color property, hoods and stock spoiler read its _BaseColor.
	/// </summary>
	public Material mainMaterial;
	public Material alternativeMaterial;
	/// <summary>
	/// Resource name loaded as a Texture and set as the main texture of the stock hood and the
	/// stock spoiler.
	/// </summary>
	public string noTextureReplacementColor = "White";
	/// <summary>
	/// Picks the SetColor branch that paints a fresh copy of the body material and puts it back
	/// into the renderer, instead of editing the material already there.
	/// </summary>
	public bool useAlternativeMaterial;
	public MeshRenderer bodyRenderer;
	/// <summary>
	/// Slot in bodyRenderer.materials that holds the paint; it is also copied into the body's
	/// TextureScaler.
	/// </summary>
	public int materialIndex = 0;
	public MeshRenderer rollBar;
	public bool showScoop;
	public bool showWheelieBars;
	public bool showParachutes;
	/// <summary>
	/// Copied from the style in SetAccessories. It only affects the spoiler's reflection strength;
	/// cube-map choice reads style.isMatte instead.
	/// </summary>
	public bool isMatte;
	/// <summary>
	/// Also copied from the style; it raises the spoiler reflection to 0.8 and makes body and hood
	/// use chromeReflection.
	/// </summary>
	public bool isExtraGloss;
	public bool isBlackWheels;
	public GameObject wheelieBars;
	public GameObject singleWheelieBar;
	/// <summary>
	/// Rebuilt from scratch by each LoadStyleComponents call out of the children of "Car" whose
	/// names contain "Hood".
	/// </summary>
	public GameObject[] hoods;
	public GameObject[] spoilers;
	public ParticleSystem[] zoomieFlames;
	public ParticleSystem[] sideExitFlames;
	public GameObject leftFront;
	public GameObject rightFront;
	public GameObject leftRear;
	public GameObject rightRear;
	public GameObject leftFrontHolder;
	public GameObject rightFrontHolder;
	public GameObject leftRearHolder;
	public GameObject rightRearHolder;
	public GameObject driver;
	public GameObject zoomies;
	public GameObject sideExit;
	public GameObject stockExhaust;
	public GameObject parachutes;
	/// <summary>
	/// Scoop and cowl overlay meshes are instantiated once by SetHoodColor and reused on later
	/// calls.
	/// </summary>
	public GameObject tempHoodScoop;
	public GameObject tempHoodCowl;
	public TextureScaler scoopHoodWrapControl;
	public TextureScaler cowlHoodWrapControl;
	public TextureScaler hoodWrapControl;
	public GameObject wrapMesh;
	public TextureScaler wrapControl;
	/// <summary>
	/// Filled by LoadStyleComponents from the object name when not set in the inspector. Wheel,
	/// hood and bead-lock logic reads its class, category and resourceName.
	/// </summary>
	public Vehicle parentVehicle;
	/// <summary>
	/// Extra meshes recolored by SetBodyPartColors. Each entry needs a MeshRenderer.
	/// </summary>
	public GameObject[] bodyParts;
	public GameObject[] wrapParts;
	public List<TextureScaler> wrapPartsControls;

	/// <summary>
	/// Reflection strength used for body and hoods when isExtraGloss is set; otherwise those use
	/// 0.5.
	/// </summary>
	public float chromeReflection = 0.3f;
	public float matteReflection = 0.5f;
	public float normalReflect = 0.4f;

	void Start () {
	
	}

	public Color Color{
		get{
			// Reads the shader's _BaseColor from mainMaterial, so this reflects the last SetColor
			// call.
			return this.mainMaterial.GetColor("_BaseColor");
		}
	}

	public Color RollBarColor{
		get{
			if(rollBar != null){
				// Renderer.material gives this renderer its own material instance, so reading here
				// does not touch a shared asset.
				return rollBar.material.GetColor("_BaseColor");
			}
			// Black stands in when the car has no roll bar.
			return Color.black;
		}
	}

	public void ShowDriver (bool show){
		if(driver != null){
			driver.SetActive(show);
		}
	}

	public void LoadStyleComponents (){
		// Both lists are emptied first, so repeated calls do not add the same children twice.
		hoods = new GameObject[0];
		spoilers = new GameObject[0];

		if (parentVehicle == null){
			// Instantiate adds "(Clone)" to object names, so it is stripped to recover the
			// resource name used for the lookup.
			parentVehicle = Vehicle.GetByResourceName(this.gameObject.name.Replace("(Clone)", string.Empty));
		}

		// Expects a direct child named "Car". A child whose name contains both "Hood" and
		// "Spoiler" lands in both lists. The name match is case-sensitive.
		foreach (Transform child in this.transform.Find("Car")) {
			if (child.name.Contains ("Hood")) {
				hoods = Utility.AddToGameObjectArray (child.gameObject, hoods);
			}

			if (child.name.Contains ("Spoiler")) {
				spoilers = Utility.AddToGameObjectArray (child.gameObject, spoilers);
			}
		}

		// The "_Wrap" child, when present, is hidden below; the wrap itself is then driven through
		// the body renderer's object.
		GameObject wrapObject = Utility.FindChild (this.gameObject, "_Wrap", true, true);

		if(wrapObject != null){
			wrapMesh = wrapObject.transform.parent.gameObject;
		}

		if (wrapObject != null) {
			wrapObject.SetActive(false);
		}

		// From here on the wrap always targets the body renderer's object, so bodyRenderer must be
		// assigned before this runs.
		wrapMesh = bodyRenderer.gameObject;

		if(wrapMesh != null){
			wrapControl = wrapMesh.GetComponent<TextureScaler>();
			if (wrapControl != null){
				wrapControl.materialIndex = materialIndex;
			}
		}

		// A TextureScaler is added only when the body has none. Only in that case is the paint
		// material cloned and the wrap parts linked.
		if (wrapControl == null && wrapMesh != null) {
			wrapControl = wrapMesh.AddComponent<TextureScaler>();
			
			if(wrapControl != null){
				wrapControl.materialIndex = materialIndex;
			}

			// The painted slot gets its own material copy, marked with a " (Clone)" suffix, so
			// wrap edits do not reach the shared asset.
			Material cloneMat = new Material(wrapControl.rend.materials[materialIndex]);
			cloneMat.name = cloneMat.name + " (Clone)";
			wrapControl.rend.materials[materialIndex] = cloneMat;

			// One slot per wrap part. Null parts leave a null renderer entry at the same index.
			wrapControl.otherRenderers = new MeshRenderer[wrapParts.Length];
			for (int i = 0; i < wrapParts.Length; i++) {
				if(wrapParts[i] != null){
					wrapControl.otherRenderers[i] = wrapParts[i].GetComponent<MeshRenderer>();
				}
			}
		}

		// Parachutes are taken from the hierarchy only when that path exists; otherwise the
		// inspector value is kept.
		if (transform.Find("Car/ParachuteSystem")){
			parachutes = transform.Find("Car/ParachuteSystem").gameObject;
		}

		// All four wheel holders must exist as direct children. A missing one makes Find return
		// null and this line throws.
		leftFrontHolder = transform.Find("wheelFL").gameObject;
		rightFrontHolder = transform.Find("wheelFR").gameObject;
		leftRearHolder = transform.Find("wheelRL").gameObject;
		rightRearHolder = transform.Find("wheelRR").gameObject;

		// Fresh two-slot arrays each call. Missing flame paths are left as null entries.
		zoomieFlames = new ParticleSystem[2];
		sideExitFlames = new ParticleSystem[2];

		// Any missing path or component throws inside this block, and the empty catch hides it.
		// Entries filled before the failure keep their values; later ones stay null.
		try {
			sideExitFlames[0] = transform.Find("Exhausts/SideExit/Flamethrower/FlamethrowerFire").GetComponent<ParticleSystem>();
			// Each side-exit flame gets its own copy of the resource material, so changes to one
			// do not reach the other.
			sideExitFlames[0].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit"));
			sideExitFlames[1] = transform.Find("Exhausts/SideExit/SideExit/Flamethrower/FlamethrowerFire").GetComponent<ParticleSystem>();
			sideExitFlames[1].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit"));

			zoomieFlames[0] = transform.Find("Exhausts/Zoomies/ZoomieDriver/Flamethrower/FlamethrowerFire").GetComponent<ParticleSystem>();
			zoomieFlames[1] = transform.Find("Exhausts/Zoomies/ZoomiePassenger/Flamethrower/FlamethrowerFire").GetComponent<ParticleSystem>();
		}
		catch{}
	}

	public void ApplyStyle (){

	}

	public void SetAccessories (){
		// Reapplies the stored style with color forcing on.
		SetAccessories(style);
	}

	public void SetAccessories(Style style){
		SetAccessories(style, true);
	}

	/// <summary>
	/// Hides all three exhaust options, then shows exactly one by priority. Zoomies come first,
	/// then side exit, then stock. A chosen option whose object is missing falls through to the
	/// next. Example: HasZoomies true with zoomies null and HasSideExit true shows the side exit.
	/// </summary>
	public void ResetExhausts(){
		if(zoomies != null){
			zoomies.SetActive(false);
		}
		
		if(sideExit != null){
			sideExit.SetActive(false);
		}

		if(stockExhaust != null){
			stockExhaust.SetActive(false);
		}

		if(style.HasZoomies && zoomies != null){
			zoomies.SetActive(true);
		}
		else if (style.HasSideExit && sideExit != null){
			sideExit.SetActive(true);
		}
		else if (stockExhaust != null){
			stockExhaust.SetActive(true);
		}
	}
	/// <summary>
	/// The order matters. Components are reloaded first, then accessories are toggled, wheels
	/// rebuilt and the wrap read back. The body color is applied last, so the hoods and spoiler
	/// painted by the final SetColor pick up the new mainMaterial color.
	/// </summary>
	public void SetAccessories(Style style, bool forceColor){
		this.style = style;
		LoadStyleComponents();
		this.isMatte = style.isMatte;
		this.isExtraGloss = style.isExtraGloss;

		// Every hood and spoiler is hidden first. Only hoods with "Stock" in the name are brought
		// back, so the later passes start from a known state.
		foreach (GameObject hood in hoods){
			hood.SetActive(false);
		}

		foreach (GameObject spoiler in spoilers){
			spoiler.SetActive(false);
		}

		foreach (GameObject hood in hoods){
			if(hood.name.Contains("Stock")){
				hood.SetActive(true);
			}
		}

		// Wheels are rebuilt only when style.Wheels is non-null. A style with only newWheels set
		// keeps the current wheels here.
		if(style.Wheels != null){
			SetupWheels();
		}

		// Same priority rule as ResetExhausts: zoomies, then side exit, then stock.
		if(zoomies != null){
			zoomies.SetActive(false);
		}
		
		if(sideExit != null){
			sideExit.SetActive(false);
		}

		if(stockExhaust != null){
			stockExhaust.SetActive(false);
		}

		if(style.HasZoomies && zoomies != null){
			zoomies.SetActive(true);
		}
		else if (style.HasSideExit && sideExit != null){
			sideExit.SetActive(true);
		}
		else if (stockExhaust != null){
			stockExhaust.SetActive(true);
		}

		// Empty or null names are normalized to "Stock" in the passed-in style, so later name
		// checks can compare against "Stock".
		if(this.style.Spoiler == null || this.style.Spoiler.Length == 0){
			this.style.Spoiler = "Stock";
		}

		if(this.style.Hood == null || this.style.Hood.Length == 0){
			this.style.Hood = "Stock";
		}

		if(parachutes != null){
			if(style.HasParachutes){
				parachutes.SetActive(true);
			}
			else{
				parachutes.SetActive(false);
			}
		}

		// With a stock hood and a supercharger, every hood whose name contains "Supercharger" is
		// shown. ProMod cars also hide their stock hoods.
		if(style.Hood == "Stock" && style.HasSupercharger){
			foreach (GameObject hood in hoods){
				if(hood.name.Contains("Supercharger")){
					hood.SetActive(true);

					if(parentVehicle.Class == VehicleClass.ProMod){
						foreach (GameObject otherHood in hoods){
							if(otherHood.name.Contains("Stock")){
								otherHood.SetActive(false);
							}
						}
					}
				}
			}
		}

		if(style.Spoiler != null){
			foreach (GameObject spoiler in spoilers){
				// Exact, case-sensitive match. For example, Spoiler "Wing" shows only a child
				// named "Spoiler_Wing". If no child matches, all spoilers stay hidden.
				if(spoiler.name == "Spoiler_"+style.Spoiler){
					spoiler.SetActive(true);
				}
			}
		}

		// The wrap is read back only when wrapData is non-empty. A null or empty string leaves the
		// current wrap unchanged.
		if(wrapControl != null && style.wrapData != null && style.wrapData.Length > 0){
			//Read back the wrap.
			wrapControl.Deserialize(style.wrapData);
			Debug.Log("Deserialized wrap in ApplyVehicleStyle: " + style.wrapData);
		}
		else if (wrapControl == null){
			Debug.Log("WrapControl was null!");
		}

		if(customizableColor){
			// This runs before SetColor, so the hood and spoiler get the old mainMaterial color at
			// this point. SetColor paints them again once the body color changes.
			SetHoodColor ();
			SetSpoilerColor ();
		}
		
		// HIDE WHEEL BARS IF PRESTIGE MODE
		if(style == null || style.parentVehicle == null || !style.parentVehicle.isPrestige){
			if(wheelieBars != null){
				// When either bar flag is set, the bar object is shown. A single bar is used only
				// if a "SingleWheelieParent" child exists; its main mesh is then hidden. Otherwise
				// the full bar mesh is shown and the single-bar child is hidden.
				if(style.HasWheelieBar || style.HasSingleWheelieBar){
					wheelieBars.SetActive(style.HasWheelieBar || style.HasSingleWheelieBar);

					if(style.HasSingleWheelieBar && wheelieBars.gameObject.transform.Find("SingleWheelieParent")){
						wheelieBars.GetComponent<MeshRenderer>().enabled = false;
						wheelieBars.gameObject.transform.Find("SingleWheelieParent").gameObject.SetActive(true);
					}
					else{
						wheelieBars.GetComponent<MeshRenderer>().enabled = true;
						if(wheelieBars.gameObject.transform.Find("SingleWheelieParent")){
							wheelieBars.gameObject.transform.Find("SingleWheelieParent").gameObject.SetActive(false);
						}
					}
				}
				else if(!style.HasWheelieBar){
					// Neither flag set: the whole wheelie-bar object is hidden.
					wheelieBars.SetActive(false);
				}
			}
		}

		if(forceColor && customizableColor){
			//Moved so it happens after everything has been set.
			SetColor();
		}
	}

	private void SetSpoilerColor(){
		// Ends at 0.5 unless isExtraGloss is set and isMatte is not, which gives 0.8.
		float reflect = 0.5f;
		if(isMatte){
			reflect = 0.5f;
		}
		else if(isExtraGloss){
			reflect = 0.8f;
		}
		else{
			reflect = 0.5f;
		}

		foreach (GameObject spoiler in spoilers){
			// Only the stock spoiler is painted. Other spoilers keep their own materials.
			if(spoiler.name == "Spoiler_Stock"){
				spoiler.GetComponent<Renderer>().materials[0].mainTexture = (Texture)Resources.Load(this.noTextureReplacementColor);
				spoiler.GetComponent<Renderer>().materials[0].SetColor("_BaseColor", mainMaterial.GetColor("_BaseColor"));
				spoiler.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", reflect);
				
				if(style.isMatte){
					spoiler.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
				}
				else if(style.isExtraGloss){
					spoiler.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
				}
				else{
					spoiler.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
				}
			}
		}
	}

	/// <summary>
	/// Picks the visible hood, and in ProMod may rewrite style.Hood, then paints the visible hood
	/// with mainMaterial's color, reflection and cube map. It also paints the scoop and cowl
	/// overlay meshes. Call it after mainMaterial holds the wanted color.
	/// </summary>
	public void SetHoodColor(){
		if(!customizableColor){
			return;
		}
		
		// With default values, extra gloss lowers the reflection from 0.5 to chromeReflection's
		// 0.3.
		float reflect = 0.5f;
		
		if(isExtraGloss){
			reflect = chromeReflection;
		}
		
		if(this.style.Hood == null || this.style.Hood == string.Empty){
			this.style.Hood = "Stock";
		}

		foreach (GameObject hood in hoods){
			// The supercharger hood that SetAccessories shows with a stock hood stays up.
			if (!hood.name.ToUpper ().Contains ("STOCK") && !(hood.name.Contains("Supercharger") && this.style.Hood == "Stock" && this.style.HasSupercharger)) {
				hood.SetActive (false);
			}

			if(parentVehicle.Class == VehicleClass.ProMod){
				hood.SetActive(false);
			}
		}
		
		// ProMod hood names are remapped in the style itself. Stock plus supercharger becomes
		// "Supercharger", and "Cowl" becomes "Stock". Example: Hood "Stock" with HasSupercharger
		// turns the wanted child into "Hood_Supercharger".
		if(parentVehicle.Class == VehicleClass.ProMod){
			if(this.style.Hood == "Stock" && this.style.HasSupercharger){
				this.style.Hood = "Supercharger";
			}
			if(this.style.Hood == "Cowl"){
				this.style.Hood = "Stock";
			}
		}
	
		for (int i = 0; i < hoods.Length; i++){
			GameObject hood = hoods[i];

			if(hood.name == "Hood_"+this.style.Hood && this.style.Hood == "Stock" && this.style.HasSupercharger) {
				hood.SetActive(false);
			}

			if(parentVehicle.Class == VehicleClass.ProMod){
				// The paint goes on the hood itself. A hood with no Renderer but with children has
				// its first child painted instead.
				GameObject paintedObject = hood;
				if(hood.name == "Hood_"+this.style.Hood){
					hood.SetActive(true);
				}
				if(hood.transform.childCount > 0 && hood.GetComponent<Renderer>() == null){
					paintedObject = hood.transform.GetChild(0).gameObject;
				}
				paintedObject.GetComponent<Renderer>().materials[0] = mainMaterial;
				paintedObject.GetComponent<Renderer>().materials[0].SetColor("_BaseColor", mainMaterial.GetColor("_BaseColor"));
				paintedObject.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", reflect);

				if(style.isMatte){
					paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
				}
				else if(style.isExtraGloss){
					paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
				}
				else{
					paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
				}

				// When the painted object has children, the hood's first child is painted with the
				// same color, reflection and cube map.
				if(paintedObject.transform.childCount > 0){
					paintedObject = hood.transform.GetChild(0).gameObject;
					paintedObject.GetComponent<Renderer>().materials[0] = mainMaterial;
					paintedObject.GetComponent<Renderer>().materials[0].SetColor("_BaseColor", mainMaterial.GetColor("_BaseColor"));
					paintedObject.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", reflect);

					if(style.isMatte){
						paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
					}
					else if(style.isExtraGloss){
						paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
					}
					else{
						paintedObject.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
					}
				}
			}
			else{
				if (hood.name == "Hood_"+this.style.Hood) {
					hood.SetActive(true);
				}
				
				// In non-ProMod cars, the stock, scoop and cowl hoods are matched by name and
				// painted whether or not they are active.
				if(hood.name == "Hood_Stock"){
					hood.GetComponent<Renderer>().materials[0] = mainMaterial;
					hood.GetComponent<Renderer>().materials[0].mainTexture = (Texture)Resources.Load(this.noTextureReplacementColor);
					
					hood.GetComponent<Renderer>().materials[0].SetColor("_BaseColor", mainMaterial.GetColor("_BaseColor"));
					
					hood.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", reflect);
					
					if(style.isMatte){
						hood.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
					}
					else if(style.isExtraGloss){
						hood.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
					}
					else{
						hood.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
					}
				}
				else if (hood.name == "Hood_Scoop"){
					// The scoop overlay is created once from the "ScoopHoodMesh" resource. It is
					// parented to the hood with an identity local transform and the same layer,
					// and gets a TextureScaler.
					if(tempHoodScoop == null){
						tempHoodScoop = (GameObject)Instantiate(Resources.Load("ScoopHoodMesh"));
						tempHoodScoop.transform.parent = hood.transform;
						tempHoodScoop.transform.localScale = new Vector3(1,1,1);
						tempHoodScoop.transform.localPosition = new Vector3(0,0,0);
						tempHoodScoop.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
						tempHoodScoop.layer = hood.layer;
						tempHoodScoop.AddComponent<TextureScaler>();
					}

					tempHoodScoop.GetComponent<Renderer> ().materials [0] = mainMaterial;
					tempHoodScoop.GetComponent<Renderer> ().materials [0].SetColor ("_BaseColor", mainMaterial.GetColor ("_BaseColor"));
					tempHoodScoop.GetComponent<Renderer> ().materials [0].SetFloat ("_ReflectionStrength", reflect);

					if(style.isMatte){
						tempHoodScoop.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
					}
					else if(style.isExtraGloss){
						tempHoodScoop.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
					}
					else{
						tempHoodScoop.GetComponent<Renderer>().materials[0].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
					}


					scoopHoodWrapControl = tempHoodScoop.GetComponent<TextureScaler>();
					scoopHoodWrapControl.materialIndex = 0;
					// The body's wrap data is replayed onto the overlay's slot 0, so the scoop
					// shows the same wrap as the body.
					scoopHoodWrapControl.Deserialize(this.style.wrapData);
				}
				else if (hood.name == "Hood_Cowl"){
					if(tempHoodCowl == null) {
						// Same lazy setup for the cowl, except its paint and wrap use material
						// slot 1. The mesh must therefore have at least two materials.
						tempHoodCowl = (GameObject)Instantiate(Resources.Load("CowlHoodMesh"));
						tempHoodCowl.transform.parent = hood.transform;
						tempHoodCowl.transform.localScale = new Vector3(1,1,1);
						tempHoodCowl.transform.localPosition = new Vector3(0,0,0);
						tempHoodCowl.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
						tempHoodCowl.layer = hood.layer;
						tempHoodCowl.AddComponent<TextureScaler>();
						tempHoodCowl.GetComponent<TextureScaler>().materialIndex = 1;
					}

					tempHoodCowl.GetComponent<Renderer> ().materials [1] = mainMaterial;
					tempHoodCowl.GetComponent<Renderer> ().materials [1].SetColor ("_BaseColor", mainMaterial.GetColor ("_BaseColor"));
					tempHoodCowl.GetComponent<Renderer> ().materials [1].SetFloat ("_ReflectionStrength", reflect);

					if(style.isMatte){
						tempHoodCowl.GetComponent<Renderer>().materials[1].SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
					}
					else if(style.isExtraGloss){
						tempHoodCowl.GetComponent<Renderer>().materials[1].SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
					}
					else{
						tempHoodCowl.GetComponent<Renderer>().materials[1].SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
					}

					cowlHoodWrapControl = tempHoodCowl.GetComponent<TextureScaler>();
					cowlHoodWrapControl.materialIndex = 1;
					cowlHoodWrapControl.Deserialize(this.style.wrapData);
				}
			}
		}
	}

	/// <summary>
	/// Handles all of the wheel switching logic
	/// </summary>
	public void SetupWheels(){
		// Picks a two-digit wheel ID, replaces each holder's first child with a wheel prefab for
		// that ID while keeping the old pose, scales it by vehicle category, then applies bead
		// locks, slick, black and color options and relinks the Wheel components.
		bool showSlicks = true;
		
		string wheelID = style.Wheels;

		if(wheelID == null){
			wheelID = string.Empty;
		}

		// Single-character IDs are zero-padded to match resource names. For example, "3" becomes
		// "03".
		wheelID = (wheelID.Length == 1 ? "0"+wheelID : wheelID);
		
		// Without a wheel ID, ProMod-class and nitro vehicles default to "11" and everything else
		// to "01".
		if(wheelID == string.Empty){
			if(this.parentVehicle.Class == VehicleClass.ProMod){
				wheelID = "11";
			}
			else if(this.parentVehicle.IsNitro()){
				wheelID = "11";
			}
			else{
				wheelID = "01";
			}
		}
		
		// A non-empty newWheels overrides both Wheels and the defaults, padded the same way.
		if(style.newWheels != string.Empty && style.newWheels != null){
			wheelID = style.newWheels;
			wheelID = (wheelID.Length == 1 ? "0"+wheelID : wheelID);
		}
		
		// Any resource name containing "PRESTIGE" gets "15". The exact names below then override
		// it with their own IDs, 15 to 19.
		if(parentVehicle.resourceName.ToUpper().Contains("PRESTIGE")){
			wheelID = "15";
			showSlicks = true;
		}
		
		if(parentVehicle.resourceName.ToUpper() == "PRESTIGEALDEN"){
			wheelID = "15";
			showSlicks = true;
		}
		if(parentVehicle.resourceName.ToUpper() == "PRESTIGEBRYCE"){
			wheelID = "16";
			showSlicks = true;
		}
		if(parentVehicle.resourceName.ToUpper() == "PRESTIGECOLTON"){
			wheelID = "17";
			showSlicks = true;
		}
		if(parentVehicle.resourceName.ToUpper() == "PRESTIGEDARRYL"){
			wheelID = "18";
			showSlicks = true;
		}
		if(parentVehicle.resourceName.ToUpper() == "PRESTIGEEMMETT"){
			wheelID = "19";
			showSlicks = true;
		}

		// The ID must parse as an integer or this throws. IDs above 7 count as "fatty". For
		// example, "08" gives true and "07" gives false. This choice drives both the scale table
		// and the bead-lock placement.
		bool onFatty = (int.Parse(wheelID) > 7 ? true : false);
		
		// Each holder's current wheel pose is saved before the wheel is destroyed, so the
		// replacement sits in the same place. Every holder needs at least one child.
		Vector3 flVec = leftFrontHolder.transform.GetChild(0).localPosition;
		Quaternion flQuat = leftFrontHolder.transform.GetChild(0).localRotation;
		
		Vector3 frVec = rightFrontHolder.transform.GetChild(0).localPosition;
		Quaternion frQuat = rightFrontHolder.transform.GetChild(0).localRotation;
		
		Vector3 rlVec = leftRearHolder.transform.GetChild(0).localPosition;
		Quaternion rlQuat = leftRearHolder.transform.GetChild(0).localRotation;
		
		Vector3 rrVec = rightRearHolder.transform.GetChild(0).localPosition;
		Quaternion rrQuat = rightRearHolder.transform.GetChild(0).localRotation;
		
		// Destroy takes effect at the end of the frame. The old wheel is only removed from its
		// holder then, not during this call.
		GameObject.Destroy(leftFrontHolder.transform.GetChild(0).gameObject);
		GameObject.Destroy(rightFrontHolder.transform.GetChild(0).gameObject);
		GameObject.Destroy(leftRearHolder.transform.GetChild(0).gameObject);
		GameObject.Destroy(rightRearHolder.transform.GetChild(0).gameObject);
		
		// Resource names are the ID followed by a fixed suffix per corner. For example, "03" loads
		// "03Whl Drag FL".
		GameObject leftFrontWheel = (GameObject)Instantiate(Resources.Load(wheelID + "Whl Drag FL"));
		GameObject rightFrontWheel = (GameObject)Instantiate(Resources.Load(wheelID + "Whl Drag FR"));
		GameObject leftRearWheel = (GameObject)Instantiate(Resources.Load(wheelID + "Whl Drag RL"));
		GameObject rightRearWheel = (GameObject)Instantiate(Resources.Load(wheelID + "Whl Drag RR"));
		
		// Setting transform.parent keeps the world position, so the saved local pose is restored
		// explicitly below.
		leftFrontWheel.transform.parent = leftFrontHolder.transform;
		rightFrontWheel.transform.parent = rightFrontHolder.transform;
		leftRearWheel.transform.parent = leftRearHolder.transform;
		rightRearWheel.transform.parent = rightRearHolder.transform;
		
		// Scale factors per category. The fatty table has its own Outlaw row. Non-fatty Outlaw
		// cars fall to the uniform 1.5 default.
		if(onFatty && showSlicks){
			if(parentVehicle.category == VehicleCategory.ProMod){
				leftFrontWheel.transform.localScale = new Vector3(1.7f, 1.4f, 1.4f);
				rightFrontWheel.transform.localScale = new Vector3(1.7f, 1.4f, 1.4f);
				leftRearWheel.transform.localScale = new Vector3(1.4f,1.55f,1.55f);
				rightRearWheel.transform.localScale = new Vector3(1.4f,1.55f,1.55f);
			}
			else if(parentVehicle.category == VehicleCategory.FunnyCar){
				leftFrontWheel.transform.localScale = new Vector3(2f,1,1);
				rightFrontWheel.transform.localScale = new Vector3(2f,1,1);
				leftRearWheel.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
				rightRearWheel.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
			}
			else if(parentVehicle.category == VehicleCategory.TopFuel){
				leftFrontWheel.transform.localScale = new Vector3(0.5f,1,1);
				rightFrontWheel.transform.localScale = new Vector3(0.5f,1,1);
				leftRearWheel.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
				rightRearWheel.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
			}
			else if(parentVehicle.category == VehicleCategory.Outlaw){
				leftFrontWheel.transform.localScale = new Vector3(1.175f,1.16f,1.16f);
				rightFrontWheel.transform.localScale = new Vector3(1.175f,1.16f,1.16f);
				leftRearWheel.transform.localScale = new Vector3(1.065f,1.308f,1.308f);
				rightRearWheel.transform.localScale = new Vector3(1.065f,1.308f,1.308f);
			}
			else{
				leftFrontWheel.transform.localScale = new Vector3(2.175f,1.26f,1.26f);
				rightFrontWheel.transform.localScale = new Vector3(2.175f,1.26f,1.26f);
				leftRearWheel.transform.localScale = new Vector3(1.065f,1.308f,1.308f);
				rightRearWheel.transform.localScale = new Vector3(1.065f,1.308f,1.308f);
			}
		}
		else if (showSlicks){
			if(parentVehicle.category == VehicleCategory.ProMod){
				leftFrontWheel.transform.localScale = new Vector3(1.2f,1.7f,1.7f);
				rightFrontWheel.transform.localScale = new Vector3(1.2f,1.7f,1.7f);
				leftRearWheel.transform.localScale = new Vector3(1.9f,1.8f,1.8f);
				rightRearWheel.transform.localScale = new Vector3(1.9f,1.8f,1.8f);
			}
			else if(parentVehicle.category == VehicleCategory.FunnyCar){
				leftFrontWheel.transform.localScale = new Vector3(1.5f,1.3f,1.3f);
				rightFrontWheel.transform.localScale = new Vector3(1.5f,1.3f,1.3f);
				leftRearWheel.transform.localScale = new Vector3(2.2f,1.9f,1.9f);
				rightRearWheel.transform.localScale = new Vector3(2.2f,1.9f,1.9f);
			}
			else if(parentVehicle.category == VehicleCategory.TopFuel){
				leftFrontWheel.transform.localScale = new Vector3(0.5f,1.3f,1.3f);
				rightFrontWheel.transform.localScale = new Vector3(0.5f,1.3f,1.3f);
				leftRearWheel.transform.localScale = new Vector3(2.2f,1.9f,1.9f);
				rightRearWheel.transform.localScale = new Vector3(2.2f,1.9f,1.9f);
			}
			else{
				leftFrontWheel.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				rightFrontWheel.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				leftRearWheel.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				rightRearWheel.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			}
		}
		
		leftFrontWheel.transform.localPosition = flVec;
		rightFrontWheel.transform.localPosition = frVec;
		leftRearWheel.transform.localPosition = rlVec;
		rightRearWheel.transform.localPosition = rrVec;
		
		leftFrontWheel.transform.localRotation = flQuat;
		rightFrontWheel.transform.localRotation = frQuat;
		leftRearWheel.transform.localRotation = rlQuat;
		rightRearWheel.transform.localRotation = rrQuat;
		
		leftFrontWheel.layer = leftFrontHolder.layer;
		rightFrontWheel.layer = rightFrontHolder.layer;
		leftRearWheel.layer = leftRearHolder.layer;
		rightRearWheel.layer = rightRearHolder.layer;

		if(showSlicks) {
			// Bead locks go on the rear wheels only. The -1 and 1 modifiers mirror the sideways
			// offset for the left and right side.
			if(style.hasBeadLocks){
				CreateBeadLock(leftRearWheel, -1, onFatty);
				CreateBeadLock(rightRearWheel, 1, onFatty);
			}
			else{
				// For non-prestige cars without bead locks, every child of the new rear wheels is
				// removed.
				if(!this.parentVehicle.resourceName.ToUpper().Contains("PRESTIGE")){
					DestroyBeadLock(leftRearWheel);
					DestroyBeadLock(rightRearWheel);
				}
			}
			
			if(style.hasSlicks){
				// Prestige cars keep their prefab tire material even when slicks are requested.
				if(!this.parentVehicle.resourceName.ToUpper().Contains("PRESTIGE")){
					this.MakeWheelSlick(leftRearWheel);
					this.MakeWheelSlick(rightRearWheel);
				}
			}
			
			if(isBlackWheels){
				MakeWheelBlack(leftFrontWheel);
				MakeWheelBlack(rightFrontWheel);
				MakeWheelBlack(leftRearWheel);
				MakeWheelBlack(rightRearWheel);
			}
			
			if(style.hasColoredFronts){
				MakeWheelColored(leftFrontWheel, style.frontWheelColor);
				MakeWheelColored(rightFrontWheel, style.frontWheelColor);
			}
			if(style.hasColoredRears){
				MakeWheelColored(leftRearWheel, style.rearWheelColor);
				MakeWheelColored(rightRearWheel, style.rearWheelColor);
			}
		}
		// We destroyed the old wheels, lets update the pointers in the Wheels scripts
		if(leftFrontHolder.GetComponent<Wheel>() != null){
			// Only the left front holder is checked for a Wheel component. The other three holders
			// are then expected to carry one as well.
			leftFrontHolder.GetComponent<Wheel>().model = leftFrontWheel;
			rightFrontHolder.GetComponent<Wheel>().model = rightFrontWheel;
			leftRearHolder.GetComponent<Wheel>().model = leftRearWheel;
			rightRearHolder.GetComponent<Wheel>().model = rightRearWheel;
		}
	}

	/// <summary>
	/// Exchanges the wheel's bodypaint for a black one
	/// </summary>
	/// <param name="wheel">Wheel.</param>
	private void MakeWheelBlack(GameObject wheel){
		// Copies the renderer's material array, darkens slot 0 to grey 0.15, drops its gloss, then
		// assigns the array back so the renderer takes the change. These property names differ
		// from the _BaseColor ones used on the body.
		Material[] currentMats = new Material[wheel.GetComponent<Renderer>().materials.Length];
		wheel.GetComponent<Renderer>().materials.CopyTo(currentMats, 0);
		
		currentMats[0].SetFloat("_Reflection", 0.4f);

		currentMats[0].SetColor("_Color", new Color(0.15f, 0.15f, 0.15f));
		currentMats[0].SetColor("_SpecColor", new Color(0.5f, 0.5f, 0.5f));
		currentMats[0].SetFloat("_Gloss", 0f);
		
		wheel.GetComponent<Renderer>().materials = currentMats;
	}

	/// <summary>
	/// Enable somewhat color tinted wheels
	/// </summary>
	/// <param name="wheel">Wheel.</param>
	/// <param name="color">Color.</param>
	private void MakeWheelColored(GameObject wheel, Color color){
		// Wheels without a Renderer are left untouched.
		if(wheel.GetComponent<Renderer>() == null){
			return;
		}
		
		Material[] currentMats = new Material[wheel.GetComponent<Renderer>().materials.Length];
		wheel.GetComponent<Renderer>().materials.CopyTo(currentMats, 0);

		// Exact color equality. Pure white gets full reflection strength 1.0, and any other tint
		// gets 0.85, applied as the reflection color of slot 0.
		if(color == Color.white){
			currentMats[0].SetFloat("_ReflectionStrength", 1.0f);
		}
		else{
			currentMats[0].SetFloat("_ReflectionStrength", 0.85f);
		}
		currentMats[0].SetColor("_ReflectionColor", color);
		wheel.GetComponent<Renderer>().materials = currentMats;

	}

	public void SetRollbarColor(Color color){
		if (rollBar != null){
			// Without a roll bar this does nothing.
			rollBar.material.SetColor("_BaseColor", color);
		}
	}

	/// <summary>
	/// Exchanges the wheel's texture for a slick one
	/// </summary>
	/// <param name="wheel">Wheel.</param>
	private void MakeWheelSlick(GameObject wheel){
		// Puts the shared "DragWheel_Striped" resource material into slot 1. The wheel must have
		// at least two materials.
		Material[] currentMats = new Material[wheel.GetComponent<Renderer>().materials.Length];
		wheel.GetComponent<Renderer>().materials.CopyTo(currentMats, 0);

		Material stripedWheelMat = (Material)Resources.Load("DragWheel_Striped");
		currentMats[1] = stripedWheelMat;

		wheel.GetComponent<Renderer>().materials = currentMats;
	}

	/// <summary>
	/// Adds a bead lock to the desired wheel by creating a gameobject
	/// </summary>
	/// <param name="wheel">Wheel.</param>
	/// <param name="modifier">Modifier.</param>
	/// <param name="onFatty">If set to <c>true</c> on fatty.</param>
	private void CreateBeadLock(GameObject wheel, int modifier, bool onFatty){
		// Instantiates the "BeadLock" resource, tints its own material with the style's bead-lock
		// color and parents it to the wheel.
		GameObject beadLock = (GameObject)Instantiate(Resources.Load("BeadLock"));
		beadLock.GetComponent<Renderer>().material.color = style.beadLockColor;
		beadLock.transform.parent = wheel.transform;

		// The sideways offset scales with the modifier. For example, a left fatty wheel gets x =
		// 0.251 * -1 = -0.251, and a non-fatty right wheel gets x = 0.175.
		if(!onFatty){
			beadLock.transform.localPosition = new Vector3(0.175f*modifier, 0, 0);
			beadLock.transform.localRotation = Quaternion.Euler(0, 90, -180);
			beadLock.transform.localScale = new Vector3(0.244f, 0.244f, 0.281144f);
		}
		else{
			beadLock.transform.localPosition = new Vector3(0.251f*modifier, 0, 0);
			beadLock.transform.localRotation = Quaternion.Euler(0, 90, -180);
			beadLock.transform.localScale = new Vector3(0.22f, 0.22f, 0.22f);
		}

		beadLock.layer = wheel.layer;
	}

	private void DestroyBeadLock(GameObject wheel){
		// Every child of the wheel is destroyed, not only bead locks.
		foreach (Transform child in wheel.transform) {
			GameObject.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Recolors the body with the given color, stores it in style.Color, then repaints the hoods,
	/// spoiler and body parts. The style's matte and extra-gloss flags decide the reflection map.
	/// </summary>
	public void SetColor(Color color){
		if(!customizableColor){
			return;
		}
		
		// Side effect, is changing the color of passed in style. Not sure if this is caused any problems yet
		style.Color = color;
		
		// 0.5 by default, or chromeReflection when isExtraGloss is set.
		float reflect = 0.5f;

		if(isExtraGloss){
			reflect = chromeReflection;
		}
		
		// A fresh copy of the body paint material. The non-alternative branch replaces it with the
		// renderer's own material before use.
		alternativeMaterial = new Material(bodyRenderer.materials[materialIndex]);
		
		if(wrapControl != null && wrapControl.rend != null) {
			// The wrap renderer's reflection is set to 0 only when reflect is 0, which needs extra
			// gloss with chromeReflection set to 0. Otherwise it is 0.2.
			if(reflect == 0){
				wrapControl.rend.material.SetFloat("_ReflectionStrength", 0);
			}
			else{
				wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
			}
		}
		
		if(useAlternativeMaterial && bodyRenderer != null){
			// Renderer.materials returns a copy of the array, so the edited array is assigned back
			// for the new slot to take effect.
			Material[] bodyMats= new Material[bodyRenderer.materials.Length];
			bodyRenderer.materials.CopyTo(bodyMats, 0);
			
			alternativeMaterial.SetColor("_BaseColor", color);
			
			bodyMats[materialIndex] = alternativeMaterial;
			// mainMaterial is updated before SetHoodColor and SetSpoilerColor run, so they copy
			// the new color.
			this.mainMaterial = alternativeMaterial;

			alternativeMaterial.SetFloat("_ReflectionStrength", reflect);
			
			if(style.isMatte){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
			}
			else if(style.isExtraGloss){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
			}
			else{
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
			}
			
			bodyRenderer.materials = bodyMats;
			
			SetHoodColor();
			SetSpoilerColor();
		}
		else{
			Material[] bodyMats= new Material[bodyRenderer.materials.Length];
			bodyRenderer.materials.CopyTo(bodyMats, 0);
			
			alternativeMaterial = bodyMats[materialIndex];
			alternativeMaterial.SetColor("_BaseColor", color);
			
			alternativeMaterial.SetFloat("_ReflectionStrength", reflect);
			
			if(style.isMatte){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
			}
			else if(style.isExtraGloss){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
			}
			else{
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
			}

			bodyMats[materialIndex] = alternativeMaterial;
			this.mainMaterial= alternativeMaterial;
			
			bodyRenderer.materials = bodyMats;
			
			SetHoodColor();
			SetSpoilerColor();
		}
		
		// style.Color holds the color just passed in, so body parts match the body.
		SetBodyPartColors(style.Color, reflect);
	}

	/// <summary>
	/// Same painting as SetColor(Color), but the color is read from style.Color and nothing is
	/// written back to the style. SetAccessories calls it last.
	/// </summary>
	private void SetColor(){
		if(!customizableColor){
			return;
		}
		
		float reflect = 0.5f;
		if(isExtraGloss){
			reflect = chromeReflection;
		}
		
		// As in the public overload, this copy is used only by the alternative-material branch.
		alternativeMaterial = new Material(bodyRenderer.materials[materialIndex]);
		
		if(wrapControl != null && wrapControl.rend != null) {
			if(reflect == 0){
				wrapControl.rend.material.SetFloat("_ReflectionStrength", 0);
			}
			else{
				wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
			}
		}
		
		if(useAlternativeMaterial && bodyRenderer != null){
			Debug.Log("USING ALTERNATE MATERIAL");
			Material[] bodyMats= new Material[bodyRenderer.materials.Length];
			bodyRenderer.materials.CopyTo(bodyMats, 0);
			
			// The body color comes from the style rather than a parameter.
			alternativeMaterial.SetColor("_BaseColor", style.Color);
			
			alternativeMaterial.SetFloat("_ReflectionStrength", reflect);
			
			
			if(style.isMatte){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
			}
			else if(style.isExtraGloss){
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
			}
			else{
				alternativeMaterial.SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
			}
			
			bodyMats[materialIndex] = alternativeMaterial;
			this.mainMaterial = alternativeMaterial;
			
			bodyRenderer.materials = bodyMats;
			
			SetHoodColor();
			SetSpoilerColor();
		}
		else{
			Debug.Log("USING NORMAL MATERIAL");
		
			// Without the alternative material, the body's own material (the copy that reading
			// materials gave it) is edited in place and becomes mainMaterial.
			mainMaterial = bodyRenderer.materials[materialIndex];
			mainMaterial.SetFloat("_ReflectionStrength", reflect);
			
			if(style.isMatte){
				mainMaterial.SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
			}
			else if(style.isExtraGloss){
				mainMaterial.SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
			}
			else{
				mainMaterial.SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
			}
			mainMaterial.SetColor("_BaseColor", style.Color);
			SetHoodColor();
			SetSpoilerColor();
		}
		
		SetBodyPartColors(style.Color, reflect);
	}

	/// <summary>
	/// Paints every material on each body part whose shader name, upper-cased, contains "BEFFIO".
	/// Other materials keep their colors.
	/// </summary>
	public void SetBodyPartColors(Color color, float reflection){
		if(!customizableColor){
			return;
		}
		
		foreach (GameObject bodyPart in bodyParts){
			foreach (Material partMaterial in bodyPart.GetComponent<MeshRenderer>().materials){
				if(partMaterial.shader.name.ToUpper().Contains("BEFFIO")){
					partMaterial.SetColor("_BaseColor", color);
					// Reflection strength comes from the caller. The cube map follows the style's
					// matte and extra-gloss flags, as for the body.
					partMaterial.SetFloat("_ReflectionStrength", reflection);

					if(style.isMatte){
						partMaterial.SetTexture("_ReflectionMap", UIController.Instance.matteCubeMap);
					}
					else if(style.isExtraGloss){
						partMaterial.SetTexture("_ReflectionMap", UIController.Instance.chromeCubeMap);
					}
					else{
						partMaterial.SetTexture("_ReflectionMap", UIController.Instance.normalCubeMap);
					}
				}
			}
		}
	}
}
