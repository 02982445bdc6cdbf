// Gives scripts the LatLon of DorteTia.Mobile.Geo: new LatLon(lat, lon).DistanceTo(other) in metres.
var LatLon = importNamespace('DorteTia.Mobile.Geo').LatLon;
