// Popup menu of the main menu. NavMenu's script (jsSortNav, written after this file) fills
// linkset[Menuid] with the HTML of each main item's sub-items; the item's link calls
// showmenu(event,Menuid,...) on hover and delayhidemenu() when the pointer leaves it.
var linkset = new Array();
var menubox = null, menutimer = null;

// shows linkset[which] under the hovered link (the further arguments are not used)
function showmenu(e, which) {
	if (!linkset[which]) return;
	clearhidemenu();
	if (!menubox) {
		menubox = document.createElement("div");
		menubox.id = "popmenu";
		menubox.style.position = "absolute";
		menubox.style.background = "#fff";
		menubox.style.border = "1px solid #999";
		menubox.onmouseover = clearhidemenu;
		menubox.onmouseout = delayhidemenu;
		document.body.appendChild(menubox);
	}
	menubox.innerHTML = linkset[which].join("");
	var link = e.target || e.srcElement;
	while (link.tagName != "A" && link.parentNode) link = link.parentNode;
	var box = link.getBoundingClientRect();
	menubox.style.left = (box.left + (window.pageXOffset || document.documentElement.scrollLeft)) + "px";
	menubox.style.top = (box.bottom + (window.pageYOffset || document.documentElement.scrollTop)) + "px";
	menubox.style.display = "block";
}

function hidemenu() {
	if (menubox) menubox.style.display = "none";
}

// hides the menu shortly, unless the pointer comes back over the item or the menu
function delayhidemenu() {
	clearhidemenu();
	menutimer = setTimeout(hidemenu, 500);
}

function clearhidemenu() {
	if (menutimer) clearTimeout(menutimer);
	menutimer = null;
}
