using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfMaps.XForms;
namespace Lanvidex
{
	public partial class SiteLocation : ContentView
    {
        public SiteLocation(double latitude, double longitude)
        {
            InitializeComponent();
            MapSiteLocationLayer.GeoCoordinates = new Point(latitude, longitude);
            MapMarker markers1 = new MapMarker();
            markers1.Latitude = Convert.ToString(latitude);
            markers1.Longitude = Convert.ToString(longitude);
            markers1.Label = "Dubai";
            MapSiteLocationLayer.Markers.Add(markers1);
        }
    }
}
