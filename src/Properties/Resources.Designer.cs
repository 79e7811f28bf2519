namespace FenneFen.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenneFen.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string __ms {
            get {
                return ResourceManager.GetString("__ms", resourceCulture);
            }
        }
        public static string __update_failed_ {
            get {
                return ResourceManager.GetString("__update_failed_", resourceCulture);
            }
        }
        public static string _1ch {
            get {
                return ResourceManager.GetString("_1ch", resourceCulture);
            }
        }
        public static string _44_1k {
            get {
                return ResourceManager.GetString("_44_1k", resourceCulture);
            }
        }
        public static string _48k {
            get {
                return ResourceManager.GetString("_48k", resourceCulture);
            }
        }
        public static string _88_2k {
            get {
                return ResourceManager.GetString("_88_2k", resourceCulture);
            }
        }
        public static string _8ch {
            get {
                return ResourceManager.GetString("_8ch", resourceCulture);
            }
        }
        public static string _96k {
            get {
                return ResourceManager.GetString("_96k", resourceCulture);
            }
        }
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        public static string All_Off {
            get {
                return ResourceManager.GetString("All_Off", resourceCulture);
            }
        }
        public static string All_On {
            get {
                return ResourceManager.GetString("All_On", resourceCulture);
            }
        }
        public static string Analog_Input_Gain {
            get {
                return ResourceManager.GetString("Analog_Input_Gain", resourceCulture);
            }
        }
        public static string Applicable {
            get {
                return ResourceManager.GetString("Applicable", resourceCulture);
            }
        }
        public static string Applied_Data {
            get {
                return ResourceManager.GetString("Applied_Data", resourceCulture);
            }
        }
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        public static string Apply_Setting {
            get {
                return ResourceManager.GetString("Apply_Setting", resourceCulture);
            }
        }
        public static string Audio_Delay {
            get {
                return ResourceManager.GetString("Audio_Delay", resourceCulture);
            }
        }
        public static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        public static string Available_Channel {
            get {
                return ResourceManager.GetString("Available_Channel", resourceCulture);
            }
        }
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        public static string Beam {
            get {
                return ResourceManager.GetString("Beam", resourceCulture);
            }
        }
        public static string Beam_Data_is_incompatible_ {
            get {
                return ResourceManager.GetString("Beam_Data_is_incompatible_", resourceCulture);
            }
        }
        public static string Beam_Setting_conditions_do_not_correspond_to_the_number_of_groups_ {
            get {
                return ResourceManager.GetString("Beam_Setting_conditions_do_not_correspond_to_the_number_of_groups_", resourceCulture);
            }
        }
        public static string Beam_Settings {
            get {
                return ResourceManager.GetString("Beam_Settings", resourceCulture);
            }
        }
        public static string Beam_Settings_Method {
            get {
                return ResourceManager.GetString("Beam_Settings_Method", resourceCulture);
            }
        }
        public static string Beam_settings_will_be_discarded_by_changing_Group_Settings_ {
            get {
                return ResourceManager.GetString("Beam_settings_will_be_discarded_by_changing_Group_Settings_", resourceCulture);
            }
        }
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        public static string Cannot_change_device_settings_ {
            get {
                return ResourceManager.GetString("Cannot_change_device_settings_", resourceCulture);
            }
        }
        public static string Cast_Flow {
            get {
                return ResourceManager.GetString("Cast_Flow", resourceCulture);
            }
        }
        public static string Caution__The_devices_may_not_be_found_by_Import {
            get {
                return ResourceManager.GetString("Caution__The_devices_may_not_be_found_by_Import", resourceCulture);
            }
        }
        public static string Check_the_network_status_if_the_device_is_not_detected_ {
            get {
                return ResourceManager.GetString("Check_the_network_status_if_the_device_is_not_detected_", resourceCulture);
            }
        }
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        public static string Create_New_Group {
            get {
                return ResourceManager.GetString("Create_New_Group", resourceCulture);
            }
        }
        public static string Custom {
            get {
                return ResourceManager.GetString("Custom", resourceCulture);
            }
        }
        public static string Custom_Preset {
            get {
                return ResourceManager.GetString("Custom_Preset", resourceCulture);
            }
        }
        public static string Dante_IP_Address {
            get {
                return ResourceManager.GetString("Dante_IP_Address", resourceCulture);
            }
        }
        public static string Dante_Mac_Address {
            get {
                return ResourceManager.GetString("Dante_Mac_Address", resourceCulture);
            }
        }
        public static string dB {
            get {
                return ResourceManager.GetString("dB", resourceCulture);
            }
        }
        public static string Default_Gateway {
            get {
                return ResourceManager.GetString("Default_Gateway", resourceCulture);
            }
        }
        public static string Degree {
            get {
                return ResourceManager.GetString("Degree", resourceCulture);
            }
        }
        public static string Delay {
            get {
                return ResourceManager.GetString("Delay", resourceCulture);
            }
        }
        public static string Depth {
            get {
                return ResourceManager.GetString("Depth", resourceCulture);
            }
        }
        public static string Detect {
            get {
                return ResourceManager.GetString("Detect", resourceCulture);
            }
        }
        public static string Detecting_devices_in_this_network {
            get {
                return ResourceManager.GetString("Detecting_devices_in_this_network", resourceCulture);
            }
        }
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        public static string Device_Detection {
            get {
                return ResourceManager.GetString("Device_Detection", resourceCulture);
            }
        }
        public static string Device_must_be_rebooted_for_IP_address_configuration_changes_to_take_effect_ {
            get {
                return ResourceManager.GetString("Device_must_be_rebooted_for_IP_address_configuration_changes_to_take_effect_", resourceCulture);
            }
        }
        public static string Device_Name {
            get {
                return ResourceManager.GetString("Device_Name", resourceCulture);
            }
        }
        public static string Device_Name_Settings {
            get {
                return ResourceManager.GetString("Device_Name_Settings", resourceCulture);
            }
        }
        public static string Device_Placement {
            get {
                return ResourceManager.GetString("Device_Placement", resourceCulture);
            }
        }
        public static string DistanceUnit {
            get {
                return ResourceManager.GetString("DistanceUnit", resourceCulture);
            }
        }
        public static string End_User_License_Agreement {
            get {
                return ResourceManager.GetString("End_User_License_Agreement", resourceCulture);
            }
        }
        public static string EQ_1_25k {
            get {
                return ResourceManager.GetString("EQ_1_25k", resourceCulture);
            }
        }
        public static string EQ_1_6k {
            get {
                return ResourceManager.GetString("EQ_1_6k", resourceCulture);
            }
        }
        public static string EQ_100 {
            get {
                return ResourceManager.GetString("EQ_100", resourceCulture);
            }
        }
        public static string EQ_10k {
            get {
                return ResourceManager.GetString("EQ_10k", resourceCulture);
            }
        }
        public static string EQ_12_5k {
            get {
                return ResourceManager.GetString("EQ_12_5k", resourceCulture);
            }
        }
        public static string EQ_125 {
            get {
                return ResourceManager.GetString("EQ_125", resourceCulture);
            }
        }
        public static string EQ_160 {
            get {
                return ResourceManager.GetString("EQ_160", resourceCulture);
            }
        }
        public static string EQ_16k {
            get {
                return ResourceManager.GetString("EQ_16k", resourceCulture);
            }
        }
        public static string EQ_1k {
            get {
                return ResourceManager.GetString("EQ_1k", resourceCulture);
            }
        }
        public static string EQ_2_5k {
            get {
                return ResourceManager.GetString("EQ_2_5k", resourceCulture);
            }
        }
        public static string EQ_200 {
            get {
                return ResourceManager.GetString("EQ_200", resourceCulture);
            }
        }
        public static string EQ_20k {
            get {
                return ResourceManager.GetString("EQ_20k", resourceCulture);
            }
        }
        public static string EQ_250 {
            get {
                return ResourceManager.GetString("EQ_250", resourceCulture);
            }
        }
        public static string EQ_2k {
            get {
                return ResourceManager.GetString("EQ_2k", resourceCulture);
            }
        }
        public static string EQ_3_15k {
            get {
                return ResourceManager.GetString("EQ_3_15k", resourceCulture);
            }
        }
        public static string EQ_315 {
            get {
                return ResourceManager.GetString("EQ_315", resourceCulture);
            }
        }
        public static string EQ_400 {
            get {
                return ResourceManager.GetString("EQ_400", resourceCulture);
            }
        }
        public static string EQ_4k {
            get {
                return ResourceManager.GetString("EQ_4k", resourceCulture);
            }
        }
        public static string EQ_500 {
            get {
                return ResourceManager.GetString("EQ_500", resourceCulture);
            }
        }
        public static string EQ_5k {
            get {
                return ResourceManager.GetString("EQ_5k", resourceCulture);
            }
        }
        public static string EQ_6_3k {
            get {
                return ResourceManager.GetString("EQ_6_3k", resourceCulture);
            }
        }
        public static string EQ_630 {
            get {
                return ResourceManager.GetString("EQ_630", resourceCulture);
            }
        }
        public static string EQ_80 {
            get {
                return ResourceManager.GetString("EQ_80", resourceCulture);
            }
        }
        public static string EQ_800 {
            get {
                return ResourceManager.GetString("EQ_800", resourceCulture);
            }
        }
        public static string EQ_8k {
            get {
                return ResourceManager.GetString("EQ_8k", resourceCulture);
            }
        }
        public static string Equalizer {
            get {
                return ResourceManager.GetString("Equalizer", resourceCulture);
            }
        }
        public static string Equalizer_Settings {
            get {
                return ResourceManager.GetString("Equalizer_Settings", resourceCulture);
            }
        }
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        public static string error_occurred_ {
            get {
                return ResourceManager.GetString("error_occurred_", resourceCulture);
            }
        }
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        public static string ExportFailedFileNameOrPath {
            get {
                return ResourceManager.GetString("ExportFailedFileNameOrPath", resourceCulture);
            }
        }
        public static string ExportFailedFreeSpace {
            get {
                return ResourceManager.GetString("ExportFailedFreeSpace", resourceCulture);
            }
        }
        public static string ExportFailedNotWriteable {
            get {
                return ResourceManager.GetString("ExportFailedNotWriteable", resourceCulture);
            }
        }
        public static string Failed_to_communicate_with_the_device_ {
            get {
                return ResourceManager.GetString("Failed_to_communicate_with_the_device_", resourceCulture);
            }
        }
        public static string feet {
            get {
                return ResourceManager.GetString("feet", resourceCulture);
            }
        }
        public static string feet_inch {
            get {
                return ResourceManager.GetString("feet_inch", resourceCulture);
            }
        }
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        public static string File_is_not_supported {
            get {
                return ResourceManager.GetString("File_is_not_supported", resourceCulture);
            }
        }
        public static string Floor_Type {
            get {
                return ResourceManager.GetString("Floor_Type", resourceCulture);
            }
        }
        public static string Focal_Length {
            get {
                return ResourceManager.GetString("Focal_Length", resourceCulture);
            }
        }
        public static string Following_Beam_Data_is_unknown_ {
            get {
                return ResourceManager.GetString("Following_Beam_Data_is_unknown_", resourceCulture);
            }
        }
        public static string Font_Size {
            get {
                return ResourceManager.GetString("Font_Size", resourceCulture);
            }
        }
        public static string Fs {
            get {
                return ResourceManager.GetString("Fs", resourceCulture);
            }
        }
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        public static string Group_Selection {
            get {
                return ResourceManager.GetString("Group_Selection", resourceCulture);
            }
        }
        public static string Group_Settings {
            get {
                return ResourceManager.GetString("Group_Settings", resourceCulture);
            }
        }
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        public static string Help_Guide {
            get {
                return ResourceManager.GetString("Help_Guide", resourceCulture);
            }
        }
        public static string Horizontal_Bottom {
            get {
                return ResourceManager.GetString("Horizontal_Bottom", resourceCulture);
            }
        }
        public static string Horizontal_Top {
            get {
                return ResourceManager.GetString("Horizontal_Top", resourceCulture);
            }
        }
        public static string Identification {
            get {
                return ResourceManager.GetString("Identification", resourceCulture);
            }
        }
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        public static string Import_Beam_Data {
            get {
                return ResourceManager.GetString("Import_Beam_Data", resourceCulture);
            }
        }
        public static string Import_completed_succesfully {
            get {
                return ResourceManager.GetString("Import_completed_succesfully", resourceCulture);
            }
        }
        public static string Import_required {
            get {
                return ResourceManager.GetString("Import required", resourceCulture);
            }
        }
        public static string inch {
            get {
                return ResourceManager.GetString("inch", resourceCulture);
            }
        }
        public static string Incompatible_network_settings__The_network_settings_cannot_be_imported_ {
            get {
                return ResourceManager.GetString("Incompatible network settings. The network settings cannot be imported.", resourceCulture);
            }
        }
        public static string Input_Channel_Mode {
            get {
                return ResourceManager.GetString("Input_Channel_Mode", resourceCulture);
            }
        }
        public static string Input_Channel_Mode_is_not_mutched {
            get {
                return ResourceManager.GetString("Input_Channel_Mode_is_not_mutched", resourceCulture);
            }
        }
        public static string Installation_Environment {
            get {
                return ResourceManager.GetString("Installation_Environment", resourceCulture);
            }
        }
        public static string IP_Address {
            get {
                return ResourceManager.GetString("IP_Address", resourceCulture);
            }
        }
        public static string IP_address_conflicting_with_another_device__Please_review_the_network_settings_ {
            get {
                return ResourceManager.GetString("IP address conflicting with another device. Please review the network settings.", resourceCulture);
            }
        }
        public static string IP_Settings {
            get {
                return ResourceManager.GetString("IP_Settings", resourceCulture);
            }
        }
        public static string LA1_n_devices_1 {
            get {
                return ResourceManager.GetString("LA1_n_devices_1", resourceCulture);
            }
        }
        public static string LA1_n_devices_2 {
            get {
                return ResourceManager.GetString("LA1_n_devices_2", resourceCulture);
            }
        }
        public static string Large {
            get {
                return ResourceManager.GetString("Large", resourceCulture);
            }
        }
        public static string Layout {
            get {
                return ResourceManager.GetString("Layout", resourceCulture);
            }
        }
        public static string LED_Display {
            get {
                return ResourceManager.GetString("LED_Display", resourceCulture);
            }
        }
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        public static string License_Information {
            get {
                return ResourceManager.GetString("License_Information", resourceCulture);
            }
        }
        public static string Limit {
            get {
                return ResourceManager.GetString("Limit", resourceCulture);
            }
        }
        public static string Line_Array_Speaker_Manager {
            get {
                return ResourceManager.GetString("Line-Array_Speaker_Manager", resourceCulture);
            }
        }
        public static System.Drawing.Bitmap loading {
            get {
                object obj = ResourceManager.GetObject("loading", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string m {
            get {
                return ResourceManager.GetString("m", resourceCulture);
            }
        }
        public static string M01_Help_Guide {
            get {
                return ResourceManager.GetString("M01_Help_Guide", resourceCulture);
            }
        }
        public static string M01_Help_Guide_URL {
            get {
                return ResourceManager.GetString("M01_Help_Guide_URL", resourceCulture);
            }
        }
        public static string M02_License_Information {
            get {
                return ResourceManager.GetString("M02_License_Information", resourceCulture);
            }
        }
        public static string M03_Copyright_2022_Sony_Corporation {
            get {
                return ResourceManager.GetString("M03_Copyright_2022_Sony_Corporation", resourceCulture);
            }
        }
        public static string M03_Line_Array_Speaker_Manager {
            get {
                return ResourceManager.GetString("M03_Line_Array_Speaker_Manager", resourceCulture);
            }
        }
        public static string M03_Version {
            get {
                return ResourceManager.GetString("M03_Version", resourceCulture);
            }
        }
        public static string Manual {
            get {
                return ResourceManager.GetString("Manual", resourceCulture);
            }
        }
        public static string Medium {
            get {
                return ResourceManager.GetString("Medium", resourceCulture);
            }
        }
        public static string Medium__Default_ {
            get {
                return ResourceManager.GetString("Medium__Default_", resourceCulture);
            }
        }
        public static string meter {
            get {
                return ResourceManager.GetString("meter", resourceCulture);
            }
        }
        public static string Multi {
            get {
                return ResourceManager.GetString("Multi", resourceCulture);
            }
        }
        public static string Multicast {
            get {
                return ResourceManager.GetString("Multicast", resourceCulture);
            }
        }
        public static string Network {
            get {
                return ResourceManager.GetString("Network", resourceCulture);
            }
        }
        public static string Network_Settings {
            get {
                return ResourceManager.GetString("Network_Settings", resourceCulture);
            }
        }
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        public static string No_Detection {
            get {
                return ResourceManager.GetString("No_Detection", resourceCulture);
            }
        }
        public static string No_Network_Connection {
            get {
                return ResourceManager.GetString("No_Network_Connection", resourceCulture);
            }
        }
        public static string No_Settings {
            get {
                return ResourceManager.GetString("No_Settings", resourceCulture);
            }
        }
        public static string No_transmission_detected_from_the_Transmitter_ {
            get {
                return ResourceManager.GetString("No_transmission_detected_from_the_Transmitter_", resourceCulture);
            }
        }
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        public static string Obtain_an_IP_address_automatically {
            get {
                return ResourceManager.GetString("Obtain_an_IP_address_automatically", resourceCulture);
            }
        }
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        public static string only_if_the__Preset_Mode__is__Custom_ {
            get {
                return ResourceManager.GetString("only_if_the__Preset_Mode__is__Custom_", resourceCulture);
            }
        }
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        public static string Other_m_devices_1 {
            get {
                return ResourceManager.GetString("Other_m_devices_1", resourceCulture);
            }
        }
        public static string Other_m_devices_2 {
            get {
                return ResourceManager.GetString("Other_m_devices_2", resourceCulture);
            }
        }
        public static string Overflow {
            get {
                return ResourceManager.GetString("Overflow", resourceCulture);
            }
        }
        public static string P_12_0dB {
            get {
                return ResourceManager.GetString("P_12_0dB", resourceCulture);
            }
        }
        public static string P_15_5dB {
            get {
                return ResourceManager.GetString("P_15_5dB", resourceCulture);
            }
        }
        public static string P_6_0dB {
            get {
                return ResourceManager.GetString("P_6_0dB", resourceCulture);
            }
        }
        public static string Placement {
            get {
                return ResourceManager.GetString("Placement", resourceCulture);
            }
        }
        public static string Please_reapply_the_Beam_Settings_ {
            get {
                return ResourceManager.GetString("Please_reapply_the_Beam_Settings_", resourceCulture);
            }
        }
        public static string PM_0_0dB {
            get {
                return ResourceManager.GetString("PM_0_0dB", resourceCulture);
            }
        }
        public static string Power_Control {
            get {
                return ResourceManager.GetString("Power_Control", resourceCulture);
            }
        }
        public static string Power_Control1 {
            get {
                return ResourceManager.GetString("Power_Control1", resourceCulture);
            }
        }
        public static string Preset__ {
            get {
                return ResourceManager.GetString("Preset__", resourceCulture);
            }
        }
        public static string Preset_Mode {
            get {
                return ResourceManager.GetString("Preset_Mode", resourceCulture);
            }
        }
        public static string Preset_Mode_is_not_muchecd {
            get {
                return ResourceManager.GetString("Preset_Mode_is_not_muchecd", resourceCulture);
            }
        }
        public static string Push_FINISH_button_after_all_devices_are_found_you_want_to_control_ {
            get {
                return ResourceManager.GetString("Push_FINISH_button_after_all_devices_are_found_you_want_to_control_", resourceCulture);
            }
        }
        public static string Reboot {
            get {
                return ResourceManager.GetString("Reboot", resourceCulture);
            }
        }
        public static string Reload {
            get {
                return ResourceManager.GetString("Reload", resourceCulture);
            }
        }
        public static string Routing {
            get {
                return ResourceManager.GetString("Routing", resourceCulture);
            }
        }
        public static string Routing_Settings {
            get {
                return ResourceManager.GetString("Routing_Settings", resourceCulture);
            }
        }
        public static string Safeguard_Processing_State__Please_check_the_device_ {
            get {
                return ResourceManager.GetString("Safeguard_Processing_State__Please_check_the_device_", resourceCulture);
            }
        }
        public static string Sampling_Rate {
            get {
                return ResourceManager.GetString("Sampling_Rate", resourceCulture);
            }
        }
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        public static string Save_as_new_file {
            get {
                return ResourceManager.GetString("Save_as_new_file", resourceCulture);
            }
        }
        public static string Saved_LA1_Device_Name {
            get {
                return ResourceManager.GetString("Saved_LA1_Device_Name", resourceCulture);
            }
        }
        public static string Select_File {
            get {
                return ResourceManager.GetString("Select_File", resourceCulture);
            }
        }
        public static string Select_Folder {
            get {
                return ResourceManager.GetString("Select_Folder", resourceCulture);
            }
        }
        public static string Select_Import_Data {
            get {
                return ResourceManager.GetString("Select_Import_Data", resourceCulture);
            }
        }
        public static string Select_Import_Devices {
            get {
                return ResourceManager.GetString("Select_Import_Devices", resourceCulture);
            }
        }
        public static string Set_value_is_incompatible_ {
            get {
                return ResourceManager.GetString("Set_value_is_incompatible_", resourceCulture);
            }
        }
        public static string Settings_Target {
            get {
                return ResourceManager.GetString("Settings_Target", resourceCulture);
            }
        }
        public static string Setup_failed_ {
            get {
                return ResourceManager.GetString("Setup_failed_", resourceCulture);
            }
        }
        public static string Setup_successful {
            get {
                return ResourceManager.GetString("Setup successful", resourceCulture);
            }
        }
        public static string Signal_Level {
            get {
                return ResourceManager.GetString("Signal_Level", resourceCulture);
            }
        }
        public static string Sloped {
            get {
                return ResourceManager.GetString("Sloped", resourceCulture);
            }
        }
        public static string Small {
            get {
                return ResourceManager.GetString("Small", resourceCulture);
            }
        }
        public static string Software_Update {
            get {
                return ResourceManager.GetString("Software_Update", resourceCulture);
            }
        }
        public static string Software_Version {
            get {
                return ResourceManager.GetString("Software_Version", resourceCulture);
            }
        }
        public static string Sort_Order {
            get {
                return ResourceManager.GetString("Sort_Order", resourceCulture);
            }
        }
        public static string Sound {
            get {
                return ResourceManager.GetString("Sound", resourceCulture);
            }
        }
        public static string Spread {
            get {
                return ResourceManager.GetString("Spread", resourceCulture);
            }
        }
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        public static string Steering {
            get {
                return ResourceManager.GetString("Steering", resourceCulture);
            }
        }
        public static string Steering_Spread {
            get {
                return ResourceManager.GetString("Steering_Spread", resourceCulture);
            }
        }
        public static string Subnet_Mask {
            get {
                return ResourceManager.GetString("Subnet_Mask", resourceCulture);
            }
        }
        public static string Subscription {
            get {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }
        public static string System_IP_Address {
            get {
                return ResourceManager.GetString("System_IP_Address", resourceCulture);
            }
        }
        public static string System_Mac_Address {
            get {
                return ResourceManager.GetString("System_Mac_Address", resourceCulture);
            }
        }
        public static string TABLE_VER {
            get {
                return ResourceManager.GetString("TABLE_VER", resourceCulture);
            }
        }
        public static string Target_device_not_selected_ {
            get {
                return ResourceManager.GetString("Target device not selected.", resourceCulture);
            }
        }
        public static string Target_LA1_Device_Name {
            get {
                return ResourceManager.GetString("Target_LA1_Device_Name", resourceCulture);
            }
        }
        public static string Test_Tone {
            get {
                return ResourceManager.GetString("Test_Tone", resourceCulture);
            }
        }
        public static string The_beam_setting_will_be_exported_as_no_settings_ {
            get {
                return ResourceManager.GetString("The_beam_setting_will_be_exported_as_no_settings_", resourceCulture);
            }
        }
        public static string The_data_version_is_not_accepted_for_target_device {
            get {
                return ResourceManager.GetString("The_data_version_is_not_accepted_for_target_device", resourceCulture);
            }
        }
        public static string The_device_is_locked {
            get {
                return ResourceManager.GetString("The_device_is_locked", resourceCulture);
            }
        }
        public static string The_device_will_reboot_ {
            get {
                return ResourceManager.GetString("The_device_will_reboot_", resourceCulture);
            }
        }
        public static string The_Transceiver_Channel_Formats_do_not_match_ {
            get {
                return ResourceManager.GetString("The_Transceiver_Channel_Formats_do_not_match_", resourceCulture);
            }
        }
        public static string The_Transmitter_Receiver_cannot_support_additional_audio_flow_ {
            get {
                return ResourceManager.GetString("The_Transmitter_Receiver_cannot_support_additional_audio_flow_", resourceCulture);
            }
        }
        public static string This_Device_Name_cannot_be_used_ {
            get {
                return ResourceManager.GetString("This_Device_Name_cannot_be_used_", resourceCulture);
            }
        }
        public static string To_export_beam_data_Please_import_beam_data_after_this_application_started_ {
            get {
                return ResourceManager.GetString("To_export_beam_data_Please_import_beam_data_after_this_application_started_", resourceCulture);
            }
        }
        public static string Tool {
            get {
                return ResourceManager.GetString("Tool", resourceCulture);
            }
        }
        public static string Transmitting_Device {
            get {
                return ResourceManager.GetString("Transmitting_Device", resourceCulture);
            }
        }
        public static string Tx_device_is_not_found {
            get {
                return ResourceManager.GetString("Tx_device_is_not_found", resourceCulture);
            }
        }
        public static string Type__ {
            get {
                return ResourceManager.GetString("Type__", resourceCulture);
            }
        }
        public static string Unicast {
            get {
                return ResourceManager.GetString("Unicast", resourceCulture);
            }
        }
        public static string unit {
            get {
                return ResourceManager.GetString("unit", resourceCulture);
            }
        }
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        public static string Update_completed_ {
            get {
                return ResourceManager.GetString("Update_completed_", resourceCulture);
            }
        }
        public static string Update_file_is_incompatible_ {
            get {
                return ResourceManager.GetString("Update_file_is_incompatible_", resourceCulture);
            }
        }
        public static string Update_is_unnecessary_ {
            get {
                return ResourceManager.GetString("Update_is_unnecessary_", resourceCulture);
            }
        }
        public static string Update_Settings {
            get {
                return ResourceManager.GetString("Update_Settings", resourceCulture);
            }
        }
        public static string Upload {
            get {
                return ResourceManager.GetString("Upload", resourceCulture);
            }
        }
        public static string Use_the_following_IP_address {
            get {
                return ResourceManager.GetString("Use_the_following_IP_address", resourceCulture);
            }
        }
        public static string Version_Information {
            get {
                return ResourceManager.GetString("Version_Information", resourceCulture);
            }
        }
        public static string Vertical_Left {
            get {
                return ResourceManager.GetString("Vertical_Left", resourceCulture);
            }
        }
        public static string Vertical_Right {
            get {
                return ResourceManager.GetString("Vertical_Right", resourceCulture);
            }
        }
        public static string your_area_setting_is_incorrectly_configured__please_re_install_ {
            get {
                return ResourceManager.GetString("your_area_setting_is_incorrectly_configured__please_re_install_", resourceCulture);
            }
        }
    }
}
