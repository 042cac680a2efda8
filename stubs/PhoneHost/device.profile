# The phone's device profile: edit it, or name another one on the command line.
# A key left out is something the device does not have.
DeviceName=SGH-i917
DeviceManufacturer=SAMSUNG
DeviceHardwareVersion=3.1.0.7
DeviceFirmwareVersion=2424.11.4.1
DeviceUniqueId=3A1F09C4B2D7E6508F1A2B3C4D5E6F708192A3B4
DeviceTotalMemory=536870912
ANID=A=8E4F2A61C09D4B7F93A5E1D2C6B80F47&E=1c4&W=1
ScreenWidth=480
ScreenHeight=800
NetworkType=Wireless80211
Location=47.640,-122.130,45
LocationPermission=Granted
Accelerometer=0.02,-0.98,0.11
FMRadioRegion=UnitedStates
FMRadioFrequency=101.5
FMRadioPowerMode=Off
FMRadioSignalStrength=0
MediaFolder=media
