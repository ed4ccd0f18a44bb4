/*
 * Centers a map layer on given coordinates and places one marker there.
 */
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
            MapMarker marker = new MapMarker();
            // The marker takes its coordinates as strings, so the doubles are converted here.
            marker.Latitude = Convert.ToString(latitude);
            marker.Longitude = Convert.ToString(longitude);
            // The label text stays fixed whatever coordinates are passed.
            marker.Label = "Dubai";
            MapSiteLocationLayer.Markers.Add(marker);
        }
    }
}
