/*
 * A singleton that reads the shader level, image-effect support and pixel fill rate in Awake, and
 * in Start picks a quality level from the device model. Manager returns the scene instance, or
 * creates one from the Resources prefab "System/QualityControl Manager" if there is none.
 */
using UnityEngine;

public class QualityControl : MonoBehaviour {
    public Quality currentQuality = Quality.Highest;
    public bool autoChoseQualityOnStart = true;
    private ShaderModel shaderModel;
    private bool supportsPostProcessing;
    private int graphicsPixelFillrate;

    public int GraphicsPixelFillrate {
        get {
            return graphicsPixelFillrate;
        }
    }

    public ShaderModel CurrentShaderModel {
        get {
            return shaderModel;
        }
    }

    public bool SupportsPostProcessing {
        get {
            return supportsPostProcessing;
        }
    }

    private static QualityControl instance;

    public static QualityControl Manager {
        get {
            if(instance == null)
                instance = (QualityControl)FindObjectOfType(typeof(QualityControl));

            if(instance == null) {
                GameObject go = (GameObject)Instantiate(Resources.Load("System/QualityControl Manager"));
                go.name = "QualityControl Manager";
                instance = go.GetComponent<QualityControl>();
            }

            return instance;
        }
    }

    void Awake() {
        if (instance == null)
            instance = (QualityControl)FindObjectOfType(typeof(QualityControl));

        // Keeps whichever object instance refers to alive across scene loads, which may be one set
        // earlier through Manager.
        DontDestroyOnLoad(instance);

        // The raw shader level is cast directly to ShaderModel, so the enum values must follow the
        // numbering SystemInfo uses.
        shaderModel = (ShaderModel)SystemInfo.graphicsShaderLevel;
        supportsPostProcessing = SystemInfo.supportsImageEffects;
        graphicsPixelFillrate = SystemInfo.graphicsPixelFillrate;
    }



    void OnApplicationQuit() {
        if(instance != null) {
            instance = null;
        }
    }

    void Start() {
        if(autoChoseQualityOnStart)
            AutoDetectQuality();
    }

    public void AutoDetectQuality() {
        // For now just manually check the models affected.
        switch (SystemInfo.deviceModel) {
            // The two listed models get Low. Every other device gets Medium, so this never chooses
            // Highest.
            case "HTC HTC Desire S": currentQuality = Quality.Low;
                break;
            case "samsung SPH-P100": currentQuality = Quality.Low;
                break;
            default: currentQuality = Quality.Medium;
                break;
        }
        Debug.Log(string.Format("MechaShowdown: Quality set to '{0}'{1}", currentQuality, " (Android)"));
    }

}
