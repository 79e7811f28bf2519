namespace FenneFen.ViewModel
{
    /// <summary>
    /// The setting groups an import can apply, in the order they are applied.
    /// </summary>
    public enum EnumImportValid
    {
        Layout,
        Group,
        SamplingRate,
        Subscription,
        CustomPreset,
        BeamSetting,
        Delay,
        AnalogInputGain,
        Equalizer,
        IPSettings,
        LEDDisplay,
        PowerControl,
    }
}
